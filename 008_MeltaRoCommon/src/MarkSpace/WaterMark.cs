using System.Drawing;
using System.Drawing.Imaging;

namespace MarkSpace
{
    /// <summary>
    /// 图片水印：把水印图片按透明度画到原图的指定位置。
    /// </summary>
    public class WaterMark
    {
        private Image waterImage;
        private float transparency;
        private int x;
        private int y;

        public WaterMark(string waterPicPath, float transparency, int x, int y)
        {
            this.waterImage = Image.FromFile(waterPicPath);
            this.transparency = transparency;
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// 水印图片
        /// </summary>
        public Image WaterImage
        {
            get { return waterImage; }
        }

        /// <summary>
        /// 在原图的(x, y)处画上水印图片，返回新的图片。
        /// </summary>
        public Image Mark(Image img, Image markImage, int x, int y, float transparency)
        {
            Bitmap output = new Bitmap(img.Width, img.Height, PixelFormat.Format24bppRgb);
            output.SetResolution(img.HorizontalResolution, img.VerticalResolution);
            using (Graphics g = Graphics.FromImage(output))
            {
                g.DrawImage(img, new Rectangle(0, 0, img.Width, img.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
                ColorMatrix matrix = new ColorMatrix();
                matrix.Matrix33 = transparency;
                using (ImageAttributes attributes = new ImageAttributes())
                {
                    attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                    g.DrawImage(markImage, new Rectangle(x, y, markImage.Width, markImage.Height), 0, 0, markImage.Width, markImage.Height, GraphicsUnit.Pixel, attributes);
                }
            }
            return output;
        }
    }
}
