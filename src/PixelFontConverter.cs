/*
 * Declares one static method that takes two font names; its body is empty, so calling it has no
 * effect.
 */
using UnityEngine;

public static class PixelFontConverter
{
    public static void ConvertToPixelFont (string fontName, string newFontName)
    {
    }
}
