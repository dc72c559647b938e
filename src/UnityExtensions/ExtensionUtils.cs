/*
 * Passes textures through unchanged and maps (x, y) to the row-major index y*w+x.
 */
using UnityEngine;

namespace UnityExtensions {
	public static class ExtensionUtils {
		public static Texture2D ToGuiTexture(this Texture2D src) {
			return src;
		}

		public static int getxy(int x, int y, int w) {
			return y * w + x;
		}
	}
}
