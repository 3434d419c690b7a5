// Data asset of the levels: each row is one goal of a level (goal complete closes the level) and what reaching it releases.
using System;
using System.Collections.Generic;
using UnityEngine;

public class status_level : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public int level;
        public levelDataGoal goal;
        public int count;
        public levelDataGoal[] release;
        public int[] release_count;
    }

    public List<Param> param = new List<Param>();
}
