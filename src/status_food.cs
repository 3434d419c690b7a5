// Data asset of the foods served at the tables (row index = sprite).
using System;
using System.Collections.Generic;
using UnityEngine;

public class status_food : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public int id;
        public int sprite;
        public string name;
        public string disc;
        public string foodImgName;
        public string foodEmptyImg;
        public int price;
        public int money;
    }

    public List<Param> param = new List<Param>();
}
