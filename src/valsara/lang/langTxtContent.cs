/*
 * Serializable pair of a text id (langMeta) and its text.
 */
using System;
using UnityEngine;

namespace Valsara.lang
{
    [Serializable]
    public class langTxtContent
    {
        public langMeta meta;
        public string txt;
    }
}
