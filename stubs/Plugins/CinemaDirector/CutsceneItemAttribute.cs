// Stands in for Cinema Director's CutsceneItemAttribute: labels an item class with its category,
// name and the item genres it belongs to.
using System;

namespace CinemaDirector
{
	[AttributeUsage(AttributeTargets.Class)]
	public class CutsceneItemAttribute : Attribute
	{
		public string Category { get; }
		public string Label { get; }
		public CutsceneItemGenre[] Genres { get; }

		public CutsceneItemAttribute(string category, string label, params CutsceneItemGenre[] genres)
		{
			Category = category;
			Label = label;
			Genres = genres;
		}
	}
}
