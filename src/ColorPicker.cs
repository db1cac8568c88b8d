/*
 * Shades a colour toward black or toward white by a percentage, with overloads that also set
 * alpha; the percentage is divided by 100 before use.
 */
using UnityEngine;

public static class ColorPicker {

    public static Color DarkerColor(Color color,float correctionfactory = 50f)
    {
         // Turns the percentage into a multiplier, so 30 becomes 0.7 and a red of 0.8 becomes
         // 0.56; alpha stays at 1.
         correctionfactory = 1f - correctionfactory / 100f;
        Color nColor = new Color(color.r / 1f * correctionfactory, color.g / 1f * correctionfactory, color.b / 1f * correctionfactory);

        return nColor;
    }
    public static Color LighterColor(Color color,float correctionfactory = 50f)
    {
        correctionfactory = correctionfactory / 100f;
        // Moves each channel that fraction of the way toward 1, so at 30 a channel of 0.4 becomes
        // 0.4 + 0.6 * 0.3 = 0.58.
        Color nColor = new Color(color.r + (1f - color.r) * correctionfactory, color.g + (1f - color.g) * correctionfactory, color.b + (1f - color.b) * correctionfactory);
        return nColor;
    }




    public static Color DarkerColorWithAlpha(Color color, float correctionfactory,float alpha)
    {
        correctionfactory = 1f - correctionfactory / 100f;
        Color nColor = new Color(color.r / 1f * correctionfactory, color.g / 1f * correctionfactory, color.b / 1f * correctionfactory,alpha);

        return nColor;
    }
    public static Color LighterColor(Color color, float correctionfactory,float alpha)
    {
        correctionfactory = correctionfactory / 100f;
        Color nColor = new Color(color.r + (1f - color.r) * correctionfactory, color.g + (1f - color.g) * correctionfactory, color.b + (1f - color.b) * correctionfactory,alpha);
        return nColor;
    }

}
