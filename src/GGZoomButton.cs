/*
 * Both overloads pass their arguments unchanged to UIZoomButton.create, one with a depth and one
 * without.
 */
using UnityEngine;

public class GGZoomButton {
	public static UIZoomButton create(UIToolkit manager, string filename, string highlightedFilename, int xPos, int yPos) {
		return UIZoomButton.create(manager, filename, highlightedFilename, xPos, yPos);
	}

	public static UIZoomButton create(UIToolkit manager, string filename, string highlightedFilename, int xPos, int yPos, int depth) {
		return UIZoomButton.create(manager, filename, highlightedFilename, xPos, yPos, depth);
	}
}
