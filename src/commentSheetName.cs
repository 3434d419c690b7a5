// Sheets of the comment asset; the name is the sheet name (hanyou is sheet 0).
public enum commentSheetName
{
    hanyou,
    defaultTolk,
    story,
    subStory,
    aisatsu,
}
