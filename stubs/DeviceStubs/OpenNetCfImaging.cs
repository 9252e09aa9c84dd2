// Stand-in for OpenNETCF.Drawing.Imaging, the device's imaging factory, which the program calls only on
// Windows CE. The members it uses load and scale a picture with System.Drawing.
using System.Drawing;
using System.Drawing.Imaging;

namespace OpenNETCF.Drawing.Imaging
{
    public enum InterpolationHint { InterpolationHintDefault = 0 }

    public interface IImage { }

    public interface IBitmapImage { }

    public interface ImagingFactory
    {
        void CreateImageFromFile(string filename, out IImage image);
        void CreateBitmapFromImage(IImage image, uint width, uint height, PixelFormat pixelFormat, InterpolationHint hints, out IBitmapImage bitmap);
    }

    public class ImagingFactoryClass : ImagingFactory
    {
        class Picture : IImage, IBitmapImage
        {
            public Bitmap Bitmap;
        }

        public void CreateImageFromFile(string filename, out IImage image)
        {
            image = new Picture { Bitmap = new Bitmap(filename) };
        }

        public void CreateBitmapFromImage(IImage image, uint width, uint height, PixelFormat pixelFormat, InterpolationHint hints, out IBitmapImage bitmap)
        {
            // This stub ignores the hints argument and scales with the Graphics default
            // interpolation, unlike the device imaging factory, which uses the hint to pick the
            // scaling filter.
            Bitmap scaled = new Bitmap((int)width, (int)height, pixelFormat);
            using (Graphics g = Graphics.FromImage(scaled))
            {
                g.DrawImage(((Picture)image).Bitmap, 0, 0, (int)width, (int)height);
            }
            bitmap = new Picture { Bitmap = scaled };
        }

        internal static Bitmap BitmapOf(IBitmapImage image)
        {
            return ((Picture)image).Bitmap;
        }
    }

    public static class ImageUtils
    {
        public static Bitmap IBitmapImageToBitmap(IBitmapImage image)
        {
            return ImagingFactoryClass.BitmapOf(image);
        }
    }
}
