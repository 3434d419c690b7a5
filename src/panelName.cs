// The menu panels animateMenuPanels opens and closes.
public enum panelName
{
    empty,
    store,
    chara,
    story,
    flyer,
    level,
    info,
    buyCoin,
    minigame,
}
