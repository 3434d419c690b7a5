// Data asset of the tutorial slides: a text and an image file name ("_STRING_INT" = none).
using System;
using System.Collections.Generic;
using UnityEngine;

public class tutorial_state : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string comment;
        public string commentImg;
    }

    public List<Param> param = new List<Param>();
}
