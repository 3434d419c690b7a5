/*
 * Asset that holds a serialized list of sprites.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Valsara.lang
{
    public class langSpritesInDir : ScriptableObject
    {
        public List<Sprite> sprites;
    }
}
