// Data asset of the comment ticker lines shown several at a time, in named sheets of rows.
using System;
using System.Collections.Generic;
using UnityEngine;

public class comment_maltiple : ScriptableObject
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
        public string[] comment;
        public int[] commentChara;
        public int[] commentImg;
    }

    public List<Sheet> sheets = new List<Sheet>();
}
