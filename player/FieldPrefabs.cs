// Stands in for the field prefabs of the project (customers, coins, icons, toys, furniture, ghost, present, bunny).
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each Register entry pairs a resource path with a builder that makes that prefab's GameObject,
/// adds its components and wires its references. The paths are kept in one place so the scene
/// builders and the game scripts read the same names back through Resources or Load.
/// </summary>
public static class FieldPrefabs
{
    /// <summary>
    /// Register crosses Styles with Sides, which gives 4 × 3 = 12 furniture paths such as
    /// "interior/prefab/jp_bottom".
    /// </summary>
    static readonly string[] Styles = { "western", "jp", "pop", "space" };
    static readonly string[] Sides = { "left", "right", "bottom" };
    // where each side's furniture stands in the room
    static readonly Vector3[] SidePos = { new Vector3(1f, 12f, 0f), new Vector3(23f, 12f, 0f), new Vector3(12f, 1f, 0f) };

    /// <summary>
    /// Player.Start calls this once, behind its registered flag, before any scene is built, so
    /// every path below exists before a scene or script loads it.
    /// </summary>
    public static void Register()
    {
        Resources.Register("player/chara", Chara);
        Resources.Register("player/newCharaIcon", () =>
        {
            var go = W.Obj("newCharaIcon", null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(field_NewCharaIcon));
            // The tag "new" is shared with newIconPanel, so code that looks objects up by that tag
            // meets both kinds.
            go.tag = "new";
            go.transform.position = new Vector3(0f, 1f, 0f);
            // As a trigger, the icon only reports overlaps and does not push against other
            // colliders.
            go.GetComponent<BoxCollider2D>().isTrigger = true;
            return go;
        });
        Resources.Register("player/coin", () =>
        {
            // Only the coin gets a Rigidbody2D and a solid collider; itemPosCoin below has
            // neither.
            var go = W.Obj("coin", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(field_coin));
            go.tag = "coin";
            var c = go.GetComponent<field_coin>();
            W.Set(c, "rigid", go.GetComponent<Rigidbody2D>());
            W.Set(c, "col", go.GetComponent<BoxCollider2D>());
            return go;
        });
        Resources.Register("player/itemPosCoin", () =>
        {
            var go = W.Obj("itemPosCoin", null, typeof(SpriteRenderer), typeof(field_itemPosCoin));
            // It carries the same "coin" tag as the falling coin, and it is the prefab that every
            // balloon in FieldScene uses for its pooled coins.
            go.tag = "coin";
            return go;
        });
        Resources.Register("player/field_item", () =>
        {
            var go = W.Obj("field_item", null, typeof(SpriteRenderer), typeof(field_item));
            W.Set(go.GetComponent<field_item>(), "render", go.GetComponent<SpriteRenderer>());
            return go;
        });
        Resources.Register("player/assetLoader", () =>
        {
            var go = W.Obj("assetLoader", null, typeof(assetLoader));
            // The tag matches the loader object that LoadingScene places in the loading scene; the
            // field scene receives this prefab as gameManager's loaderPrefab.
            go.tag = "assetLoader";
            return go;
        });
        Resources.Register("player/newIconPanel", () =>
        {
            var img = W.Img("newIconPanel", null);
            // The sprite is read when the panel is built, so "other/new_icon" has to be loadable
            // by then.
            img.sprite = Resources.Load<Sprite>("other/new_icon");
            img.gameObject.tag = "new";
            return img.gameObject;
        });
        Resources.Register("other/present", Present);
        // The path keeps the spelling "bunney" that FieldScene's bunneyPrefabName also uses.
        Resources.Register("other/bunney", Bunney);
        Resources.Register("interior/prefab/ghost", Ghost);
        for (int s = 0; s < Styles.Length; s++)
            for (int p = 0; p < Sides.Length; p++)
            {
                // name and pos are copied into locals inside the loop body, so each lambda
                // captures the values of its own iteration. The for counters s and p are single
                // variables shared by all iterations, so a lambda reading them would see their
                // final values instead. For example, s = 3 and p = 0 gives "space_left" at (1, 12,
                // 0).
                string name = Styles[s] + "_" + Sides[p];
                Vector3 pos = SidePos[p];
                Resources.Register("interior/prefab/" + name, () => Interior(name, pos));
            }
    }

    /// <summary>
    /// FieldScene uses this to hand the registered prefabs to its managers, for example
    /// "player/chara" as fieldSean's chara.
    /// </summary>
    public static GameObject Load(string path) => Resources.Load<GameObject>(path);

    // a customer: chara with its sprite, a collider and a body for the seat and slot triggers
    static GameObject Chara()
    {
        var go = W.Obj("chara", null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(chara));
        go.tag = "chara";
        // The collider stays solid (not a trigger) at 0.6 × 0.6, together with the Rigidbody2D
        // that the triggers need in order to detect the customer.
        go.GetComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
        var c = go.GetComponent<chara>();
        W.Set(c, "render", go.GetComponent<SpriteRenderer>());
        W.Set(c, "tfm", go.transform);
        W.Set(c, "col", go.GetComponent<BoxCollider2D>());
        W.Set(c, "rigid", go.GetComponent<Rigidbody2D>());
        return go;
    }

    // the present box that pays PresentGetMoney after a video
    static GameObject Present()
    {
        var go = W.Obj("present", null, typeof(BoxCollider2D), typeof(field_present));
        go.tag = "present";
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        // The sprite sits on the child presentBox and not on the root, so the box and the effect
        // are separate objects under the one trigger.
        var box = W.Obj("presentBox", go.transform, typeof(SpriteRenderer));
        box.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("other/present_box");
        var effect = W.Obj("presentEffect", go.transform, typeof(SpriteRenderer));
        // The effect child starts inactive; field_present holds it as its effect field.
        effect.SetActive(false);
        var p = go.GetComponent<field_present>();
        W.Set(p, "present", box);
        W.Set(p, "effect", effect);
        W.Set(p, "col", go.GetComponent<BoxCollider2D>());
        return go;
    }

    // the bunny visitor: controller on the root, the walking cm_chara with its icon below it
    static GameObject Bunney()
    {
        var go = W.Obj("bunney", null, typeof(cm_charaController));
        go.tag = "bunney";
        // The walking body is a child of the controller's object and the icon is a grandchild,
        // while bunneyEffect is a second child of the root, next to the chara.
        var chara = W.Obj("bunneyChara", go.transform, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(valsara.cm_chara));
        chara.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("other/bunney_walk");
        chara.GetComponent<BoxCollider2D>().isTrigger = true;
        var icon = W.Obj("bunneyIcon", chara.transform, typeof(SpriteRenderer));
        var cm = chara.GetComponent<valsara.cm_chara>();
        W.Set(cm, "rigid", chara.GetComponent<Rigidbody2D>());
        W.Set(cm, "render", chara.GetComponent<SpriteRenderer>());
        W.Set(cm, "iconRender", icon.GetComponent<SpriteRenderer>());
        var effect = W.Obj("bunneyEffect", go.transform, typeof(SpriteRenderer));
        effect.SetActive(false);
        var ctl = go.GetComponent<cm_charaController>();
        W.Set(ctl, "chara", cm);
        W.Set(ctl, "effect", effect);
        return go;
    }

    // the ghost that carries a customer to furniture; its show/hide animations end in the events the code waits for
    static GameObject Ghost()
    {
        var go = W.Obj("ghost", null, typeof(Animator), typeof(field_interior_ghost));
        var body = W.Obj("ghostBody", go.transform, typeof(SpriteRenderer));
        body.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("interior/ghost");
        // The carried customer has its own child sprite, so it is set apart from the ghost body's
        // sprite.
        var carried = W.Obj("ghostChara", go.transform, typeof(SpriteRenderer));
        var anim = go.GetComponent<Animator>();
        // On clip showGhost at 0.5 the Animator calls catchChara, and on hideGhost at 0.5 it calls
        // endGoItemAnim.
        anim.AddEvent("showGhost", 0.5f, "catchChara");
        anim.AddEvent("hideGhost", 0.5f, "endGoItemAnim");
        var g = go.GetComponent<field_interior_ghost>();
        W.Set(g, "render", body.GetComponent<SpriteRenderer>());
        W.Set(g, "charaRender", carried.GetComponent<SpriteRenderer>());
        W.Set(g, "tfm", go.transform);
        W.Set(g, "anim", anim);
        return go;
    }

    // a furniture piece at one side of the room with two play spots
    static GameObject Interior(string name, Vector3 pos)
    {
        var go = W.Obj(name, null, typeof(SpriteRenderer), typeof(field_interior));
        go.transform.position = pos;
        // The sprite path is "interior/" plus the same name, for example "interior/pop_right".
        go.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("interior/" + name);
        var spots = new field_interior_position[2];
        for (int i = 0; i < spots.Length; i++)
        {
            var spot = W.Obj(name + "_spot" + i, go.transform, typeof(SpriteRenderer), typeof(field_interior_position));
            // The local x is i × 1.5 − 0.75, so spot 0 sits at −0.75 and spot 1 at 0.75: they are
            // 1.5 apart and centred on the piece.
            spot.transform.localPosition = new Vector3(i * 1.5f - 0.75f, 0f, 0f);
            spots[i] = spot.GetComponent<field_interior_position>();
            W.Set(spots[i], "render", spot.GetComponent<SpriteRenderer>());
            // The spot's own index 0 or 1 is stored under the member name localPositonID.
            W.Set(spots[i], "localPositonID", i);
        }
        // The array is given to field_interior only after both spots are filled.
        W.Set(go.GetComponent<field_interior>(), "positions", spots);
        return go;
    }
}
