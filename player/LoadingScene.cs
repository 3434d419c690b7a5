// Stands in for the scene files "loading" (first scene) and "testFlight" (first scene of the beta build).
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading and beta first scenes are built here, along with the Camera helper that FieldScene
/// also uses.
/// </summary>
public static class LoadingScene
{
    public static void Build()
    {
        W.Building = true;
        Camera("Main Camera");

        var loader = W.Obj("assetLoader", null, typeof(assetLoader));
        // This object carries the same tag as the registered "player/assetLoader" prefab.
        loader.tag = "assetLoader";

        var canvas = W.Obj("Canvas", null, typeof(RectTransform), typeof(Canvas));
        var fade = W.Img("fadeOut", canvas.transform);
        var progress = new GameObject[4];
        // The four images progress0 to progress3 are stored as GameObjects in proglessSprite.
        for (int i = 0; i < progress.Length; i++) progress[i] = W.Img("progress" + i, canvas.transform).gameObject;
        W.Obj("nowLoading", canvas.transform, typeof(RectTransform), typeof(Image), typeof(nowLoadingAnime));

        var first = W.Obj("loadingFirstSean", null, typeof(loadingFirstSean)).GetComponent<loadingFirstSean>();
        // The enum value fieldSean points to the scene registered under the same name. After the
        // loading scene, Player.Start runs frames until fieldSean.instance is set.
        first.showSean = loadingFirstSean.seanName.fieldSean;
        first.fadeOutObj = fade;
        first.proglessSprite = progress;
        W.ActivateRoots();
    }

    public static void BuildTestFlight()
    {
        W.Building = true;
        Camera("Main Camera");

        // testFlightDirection stays for the whole run (DontDestroyOnLoad), its review button on its own canvas
        var direction = W.Obj("testFlightDirection", null, typeof(testFlightDirection)).GetComponent<testFlightDirection>();
        // The review canvas is a child of testFlightDirection, so it stays with that object.
        W.Obj("directionCanvas", direction.transform, typeof(RectTransform), typeof(Canvas));
        direction.reviewBtn = W.Btn("reviewBtn", W.N("directionCanvas").transform, "Review");
        direction.reviewURL = "https://example.com/review";
        // endTestLevel is 1.
        direction.endTestLevel = 1;

        var canvas = W.Obj("Canvas", null, typeof(RectTransform), typeof(Canvas));
        var flight = W.Obj("testFlight", canvas.transform, typeof(RectTransform), typeof(testFlight)).GetComponent<testFlight>();
        flight.opening = W.Btn("opening", flight.transform, "Opening");
        flight.coution = W.Btn("caution", flight.transform, "Caution");
        flight.ending = W.Obj("ending", flight.transform, typeof(RectTransform));
        W.Label("endingText", flight.ending.transform, "Thank you for testing");
        flight.reviewBtn = W.Btn("endingReviewBtn", flight.ending.transform, "Review");
        W.ActivateRoots();
    }

    // the scene's camera: orthographic, tagged MainCamera
    public static Camera Camera(string name)
    {
        var go = W.Obj(name, null, typeof(Camera));
        go.tag = "MainCamera";
        var cam = go.GetComponent<Camera>();
        cam.orthographic = true;
        // Size 10 is also the field camera's maxZoom.
        cam.orthographicSize = 10f;
        // x 12 and y 8 match the room's position, and z −10 matches the field camera's defaultZ.
        go.transform.position = new Vector3(12f, 8f, -10f);
        return cam;
    }
}
