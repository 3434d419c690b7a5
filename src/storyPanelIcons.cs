/*
 * Gives story icons their own type without adding to menuPanelIcons.
 */
using UnityEngine;
using UnityEngine.UI;

public class storyPanelIcons : menuPanelIcons
{
}
