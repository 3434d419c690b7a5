// Data asset of the interior furniture the store sells: style (interiorID), side (position) and tip (money); row index = sprite.
using System;
using System.Collections.Generic;
using UnityEngine;

public class status_interior : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public int id;
        public int sprite;
        public int interiorID;
        public int position;
        public string name;
        public string disc;
        public string spriteImgIcon;
        public int price;
        public int money;
    }

    public List<Param> param = new List<Param>();
}
