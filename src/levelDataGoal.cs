// The goals of a level and what a level releases; the value is the key of saveData.levelGoalCount.
public enum levelDataGoal
{
    empty,
    complete,
    chara,
    reaChara,
    item,
    food,
    table,
    field,
    room,
    story,
    subStory,
    money,
    interior,
    flyer,
}
