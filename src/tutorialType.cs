// The steps gameManager.tutorial broadcasts to the tutorial.
public enum tutorialType
{
    firstAccessApp,
    finishFirstStory,
    noGohan,
    buyItem,
    setItem,
    noOsumousan,
    endTutorial,
}
