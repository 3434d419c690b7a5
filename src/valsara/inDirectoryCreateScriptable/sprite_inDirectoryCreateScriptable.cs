/*
 * ScriptableObject asset holding only a serialized list of sprites.
 */
using UnityEngine;
using System.Collections.Generic;



namespace valsara.inDirectoryCreateScriptable {
    public class sprite_inDirectoryCreateScriptable : ScriptableObject {
        public List<Sprite> sprites;
    }
}
