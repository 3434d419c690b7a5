/*
 * Serializable asset holding a list of entries, each pairing an integer id with text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class laungageData : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public int id;
        public string text;
    }

    public List<Param> param = new List<Param>();
}
