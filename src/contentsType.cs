// The kinds of game content; the value is the key of dataManager.resoucePath (interior = 11, key 12 holds the tutorial resources).
public enum contentsType
{
    story = 0,
    subStory = 1,
    chara = 2,
    food = 3,
    item = 4,
    item2 = 5,
    level = 6,
    chikuwa = 7,
    omochi = 8,
    flyer = 9,
    money = 10,
    interior = 11,
    other = 12,
    // no content of its own: loadPrefab(empty, "tutorial/...") reads the folder of key 12
    empty = other,
}
