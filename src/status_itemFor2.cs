// Data asset of the tables (type 1), rooms (type 2) and unlocks (type 3) the store sells (row index = sprite).
using System;
using System.Collections.Generic;
using UnityEngine;

public class status_itemFor2 : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public int id;
        public int sprite;
        public int type;
        public int count;
        public string name;
        public string disc;
        public string spriteImg;
        public string spriteImgIcon;
        public int price;
    }

    public List<Param> param = new List<Param>();
}
