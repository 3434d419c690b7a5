// Data asset of the comment ticker lines, in named sheets of rows (rows of one id stand together).
using System;
using System.Collections.Generic;
using UnityEngine;

public class comment : ScriptableObject
{
    [Serializable]
    public class Sheet
    {
        public string name;
        public List<Param> list = new List<Param>();
    }

    [Serializable]
    public class Param
    {
        public int id;
        public string comment;
        public int commentChara;
        public int commentImg;
    }

    public List<Sheet> sheets = new List<Sheet>();
}
