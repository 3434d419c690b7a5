// Data asset of the toys (items) the store sells and the customers play with, one row each (row index = sprite).
using System;
using System.Collections.Generic;
using UnityEngine;

public class status_item : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public int id;
        public int sprite;
        public string name;
        public string disc;
        public string spriteImg;
        public int price;
        public int money;
        public int[] playCharaID;
    }

    public List<Param> param = new List<Param>();
}
