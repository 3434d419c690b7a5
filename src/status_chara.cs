// Data asset of the customers (chara); sprite is the index into chara_spriteData.chara (row index = sprite).
using System;
using System.Collections.Generic;
using UnityEngine;

public class status_chara : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public int id;
        public int sprite;
        public string name;
        public string disc;
        public int money;
    }

    public List<Param> param = new List<Param>();
}
