using UnityEngine;

/// <summary>
/// Dungeon tab of the guild dungeon dialog. The tab has no content yet (the dialog's Dungeon mode
/// does nothing), so this is only the list the tab holds.
/// </summary>
public class NGuildDungeonGui : NAddScrollViewItem
{
}
