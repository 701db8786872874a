/*
 * Recolours sprite textures by replacing each source colour with the target colour at the same
 * index. The instance Paint copies each texture and runs the static Paint on its pixel array,
 * which splits the palette into passes of one, two or four colours; PalettePicker fills both
 * arrays.
 */
using System.Collections.Generic;
using UnityEngine;

//This one works based on reading pixel color to determine what color region it belongs to so
//resonable limitations apply; All sheets must have uniquely colored pixels that won't bleed across sheets
//If you do not know what that looks like, pixel art it up!

public class SheetPainter : MonoBehaviour
{

    /// <summary>
    /// Matched by index with targetColors; both arrays need the same length, from 1 to 9, for
    /// anything to be repainted.
    /// </summary>
    public Color[] sourceColors; 
    public Color[] targetColors;


    //goes through sheet list, replacing source colors with target colors
    public List<Texture2D> Paint(List<Texture2D> sourceSheet){
        List<Texture2D> toReturn = new List<Texture2D>();
        
        foreach(Texture2D source in sourceSheet){//repaint each sprite given (texture2d)
            
            // Each sheet gets a new texture of the same size, so the source textures are left as
            // they were.
            Texture2D targetSheet = new Texture2D(source.width, source.height);
            targetSheet.filterMode = FilterMode.Point;//this is really important for pixel art.

            // GetPixels needs a readable texture; the returned array is repainted in place and
            // then written to the new texture.
            Color[] pixels = source.GetPixels();
            Paint(pixels, sourceColors, targetColors);

            targetSheet.SetPixels(pixels);
            // Apply uploads the changed pixels so the new texture shows them.
            targetSheet.Apply();
            
            toReturn.Add(targetSheet);
        }
        return toReturn;
    }

    public static void Paint(Color[] pixels, Color[] source, Color[] target){
        // Mismatched lengths log an error and leave the pixels unchanged; lengths of 0 or above 9
        // match no branch and also change nothing.
        if (source.Length != target.Length){ 
            Debug.LogError("Source and Target colour palette missmatch");
            return;
        }
        if(source.Length == 1)
            Paint(pixels, source[0], target[0]);
        if(source.Length == 2)
            Paint(pixels, source[0], source[1], target[0], target[1]);
        // Larger palettes run several passes over the same array in order, so a pixel recoloured
        // in an earlier pass is compared again against later source colours. Groupings do not
        // always follow index order: for 5, index 0 goes alone, then 4, 1, 2, 3 together.
        if(source.Length == 3){
            Paint(pixels, source[0], target[0]);
            Paint(pixels, source[1], source[2], target[1], target[2]);
        }
        if(source.Length == 4)
            Paint(pixels, source[0], source[1], source[2], source[3], target[0], target[1], target[2], target[3]);
        if(source.Length == 5){
            Paint(pixels, source[0], target[0]);
            Paint(pixels, source[4], source[1], source[2], source[3], target[4], target[1], target[2], target[3]);
        }
        if(source.Length == 6){
            Paint(pixels, source[0], source[1], target[0], target[1]);
            Paint(pixels, source[2], source[3], source[4], source[5], target[2], target[3], target[4], target[5]);
        }
        if(source.Length == 7){
            Paint(pixels, source[0], target[0]);
            Paint(pixels, source[1], source[2], target[1], target[2]);
            Paint(pixels, source[4], source[5], source[6], source[3], target[4], target[5], target[6], target[3]);
        }
        if(source.Length == 8){
            Paint(pixels, source[0], source[1], source[2], source[3], target[0], target[1], target[2], target[3]);
            Paint(pixels, source[4], source[5], source[6], source[7], target[4], target[5], target[6], target[7]);
        }
        if(source.Length == 9){
            Paint(pixels, source[8], target[8]);
            Paint(pixels, source[0], source[1], source[2], source[3], target[0], target[1], target[2], target[3]);
            Paint(pixels, source[4], source[5], source[6], source[7], target[4], target[5], target[6], target[7]);            
        }
    }

    /// <summary>
    /// Checks the four sources in order with else-if, so each pixel changes at most once per pass
    /// and, if two sources are equal, the earlier one wins.
    /// </summary>
    static void Paint(Color[] pixels, Color s1, Color s2, Color s3, Color s4, Color t1, Color t2, Color t3, Color t4){
        Debug.Log("Paint 4");
        for(int x = 0; x < pixels.Length; x++){
            if(pixels[x] == s1){
                // Only red, green and blue are copied, so each pixel keeps its own alpha.
                pixels[x][0]  = t1[0];
                pixels[x][1]  = t1[1];
                pixels[x][2]  = t1[2];
            }
            else if(pixels[x] == s2){
                pixels[x][0]  = t2[0];
                pixels[x][1]  = t2[1];
                pixels[x][2]  = t2[2];
            }
            else if(pixels[x] == s3){
                pixels[x][0]  = t3[0];
                pixels[x][1]  = t3[1];
                pixels[x][2]  = t3[2];
            }
            else if(pixels[x] == s4){
                pixels[x][0]  = t4[0];
                pixels[x][1]  = t4[1];
                pixels[x][2]  = t4[2];
            }
        }
    }
    /// <summary>
    /// Two-colour pass with the same first-match and alpha rules as the four-colour version.
    /// </summary>
    static void Paint(Color[] pixels, Color s1, Color s2, Color t1, Color t2){
        Debug.Log("Paint 2");
        for(int x = 0; x < pixels.Length; x++){
            if(pixels[x] == s1){
                pixels[x][0] = t1[0];
                pixels[x][1] = t1[1];
                pixels[x][2] = t1[2];
            }
            else if(pixels[x] == s2){
                pixels[x][0] = t2[0];
                pixels[x][1] = t2[1];
                pixels[x][2] = t2[2];
            }
        }
    }
    static void Paint(Color[] pixels, Color s1, Color t1){
        Debug.Log("Paint 1");
        for(int x = 0; x < pixels.Length; x++){
            if(pixels[x] == s1){
                pixels[x][0] = t1[0];
                pixels[x][1] = t1[1];
                pixels[x][2] = t1[2];
            }
        }
    }
}
