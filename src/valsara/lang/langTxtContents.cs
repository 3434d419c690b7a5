/*
 * Asset that holds a serialized list of id-and-text entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Valsara.lang
{
    public class langTxtContents : ScriptableObject
    {
        public List<langTxtContent> contents;
    }
}
