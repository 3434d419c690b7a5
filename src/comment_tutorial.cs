// Data asset of the ticker lines of each tutorial step (param 0..5).
using System;
using System.Collections.Generic;
using UnityEngine;

public class comment_tutorial : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string[] comment;
        public int[] commentChara;
        public int[] commentImg;
    }

    public List<Param> param = new List<Param>();
}
