/*
 * Converts between RGB and HSV, with hue, saturation and value each in 0..1. RGBToHSV finds the
 * largest channel and hands it to the helper with a hue sector offset (0 red, 2 green, 4 blue).
 * HSVToRGB splits the hue into sixths and clamps each channel.
 */
using UnityEngine;

public static class UtilsColor{
	
	public static void RGBToHSV(Color rgbColor, out float H, out float S, out float V) {
        // Blue wins only when it is strictly greater than both other channels; ties fall through
        // to green, then red. A grey input therefore takes the red branch and gets hue 0 with
        // saturation 0.
        if (rgbColor.b > rgbColor.g && rgbColor.b > rgbColor.r) {
            RGBToHSVHelper(4f, rgbColor.b, rgbColor.r, rgbColor.g, out H, out S, out V); 
        } else if (rgbColor.g > rgbColor.r) {
            RGBToHSVHelper(2f, rgbColor.g, rgbColor.b, rgbColor.r, out H, out S, out V);     
        } else {
            RGBToHSVHelper(0f, rgbColor.r, rgbColor.g, rgbColor.b, out H, out S, out V);     
        }
    }

    private static void RGBToHSVHelper(float offset, float dominantcolor, float colorone, float colortwo, out float H, out float S, out float V) {
        V = dominantcolor;
        if (V != 0f) {
            float small;
            if (colorone > colortwo) {
                small = colortwo;
            } 
            else {
                small = colorone;
            }
            float diff = V - small;
            if (diff != 0f) {
                S = diff / V;	
                // For magenta (1, 0, 1), the red branch passes g=0 and b=1, so diff=1, S=1 and
                // H=0+(0-1)/1=-1. Divided by 6 this gives -0.167, which wraps to 0.833 below.
                H = offset + ( (colorone - colortwo) / diff ); 
            } else  {
                S = 0f;
                H = offset + (colorone - colortwo);
            }
            H = H / 6f; 
            if (H < 0)
                H = H + 1;
        }
        else {
            S=0f;
            H=0f;
        }  
    }

    public static Color HSVToRGB(float H, float S, float V) {
        Color rgb = Color.white;
        if (S == 0)
        {
            rgb.r = V;
            rgb.g = V;
            rgb.b = V;
        }
        else if (V == 0)
            {
            rgb.r = 0f;
            rgb.g = 0f;
            rgb.b = 0f;
        }
        else {
            rgb.r = 0f;
            rgb.g = 0f;
            rgb.b = 0f;
            // The sector index is used as i+1, so case 1 covers hues in [0, 1/6). For example, H=1
            // gives i=6, which is case 7: red (1, 0, 0), as used for the wonder markers. Hues
            // outside [-1/6, 7/6) match no case and come out black, with alpha left at 1.
            float f = H * 6;
            int i = (int) Mathf.Floor(f);
            float p1 = f - i;
            float p2 = V * (1 - S);
            float p3 = V * (1 - S * p1);
            float p4 = V * (1 - S * (1- p1));
            switch (i+1) {
            case 0: rgb.r = V; rgb.g = p2; rgb.b = p3;break;
            case 1: rgb.r = V; rgb.g = p4; rgb.b = p2;break;
            case 2: rgb.r = p3; rgb.g = V; rgb.b = p2;break;

            case 3: rgb.r = p2; rgb.g = V; rgb.b = p4;break;
            case 4: rgb.r = p2; rgb.g = p3; rgb.b = V;break;
            case 5: rgb.r = p4; rgb.g = p2; rgb.b = V;break;

            case 6: rgb.r = V; rgb.g = p2; rgb.b = p3;break;
            case 7: rgb.r = V; rgb.g = p4; rgb.b = p2;break;
            }
            rgb.r = Mathf.Clamp(rgb.r, 0f, 1f);
            rgb.g = Mathf.Clamp(rgb.g, 0f, 1f);
            rgb.b = Mathf.Clamp(rgb.b, 0f, 1f);
        }
        return rgb;
    }
}
