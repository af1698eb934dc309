// Stands in for Cinema Director's ShotBeginsEventHandler and ShotEndsEventHandler: the delegates of
// ShotTrack's ShotBegins/ShotEnds events. The game's ShotTrack passes its own ShotEventArgs (an
// EventArgs declared in the game's assembly), so the argument is typed EventArgs here.
using System;

namespace CinemaDirector
{
	public delegate void ShotBeginsEventHandler(object sender, EventArgs e);

	public delegate void ShotEndsEventHandler(object sender, EventArgs e);
}
