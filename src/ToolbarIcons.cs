using System;
using System.Drawing;
using stdole;

namespace DalroTix
{
    /// <summary>
    /// The toolbar pictures, by the key of their resource. Office takes a picture and a mask that is
    /// white where the picture is transparent. Where no picture can be had, each gives null.
    /// </summary>
    class ToolbarIcons
    {
        public static Bitmap getBitmapByKey(string key)
        {
            return Properties.Resources.GetBitmap(key);
        }

        public static IPictureDisp getIcon(string key)
        {
            return toPicture(getBitmapByKey(key));
        }

        public static IPictureDisp getMask(string key)
        {
            Bitmap icon = getBitmapByKey(key);
            if (icon == null)
            {
                return null;
            }

            Bitmap mask = new Bitmap(icon.Width, icon.Height);
            for (int x = 0; x < icon.Width; x++)
            {
                for (int y = 0; y < icon.Height; y++)
                {
                    mask.SetPixel(x, y, icon.GetPixel(x, y).A == 0 ? Color.White : Color.Black);
                }
            }
            return toPicture(mask);
        }

        private static IPictureDisp toPicture(Image image)
        {
            if (image == null)
            {
                return null;
            }

            try
            {
                return RibbonX.ConvertImage.Convert(image);
            }
            catch (Exception)
            {
                // No COM picture can be made here (Mono has no COM), so the button goes without.
                return null;
            }
        }
    }
}
