// Data asset of the stories: rows with the same id are the pages of one story, the first its title.
using System;
using System.Collections.Generic;
using UnityEngine;

public class osumousan_main : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public int id;
        public string txt;
        public string imgName;
        public int who;
        public string balloonType;
    }

    public List<Param> param = new List<Param>();
}
