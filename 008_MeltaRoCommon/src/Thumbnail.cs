/*
 * Resizes, re-encodes and watermarks image files with System.Drawing. GetNewSize fits a source
 * into a target box by its longer side and feeds every resizing method. CreateThumbnailImage and
 * BathCreateThumbnailImage draw onto a white canvas and save through the JPEG encoder at full
 * quality, while SaveImage uses Image.GetThumbnailImage with a format picked from the source
 * extension. BathSaveThumbnailImage opens each source once and writes up to five sizes, taken from
 * the PicSize2–PicSize6 settings read when the type loads. The watermark methods place an image or
 * text at one of nine positions on a 3×3 grid, numbered row by row, and save as JPEG with a chosen
 * quality.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Web;
using MarkSpace;

namespace MeltaRo.Common
{
    //
    //调用:MeltaRo.Common.Thumbnail.CreateThumbnailImage("d:/test.jpg", "d:/test_s.jpg", 100, 100);
    //
    public class Thumbnail
    {
        /***********************************************
         ** 描  述:产品缩略图和大图片缩略图 配置
         ***********************************************/
        public static readonly int Pic2Width = Utils.GetIntValue(System.Configuration.ConfigurationSettings.AppSettings["PicSize2"].Split('|')[0], 0);
        /// <summary>
        /// Each PicSizeN setting is "width|height", so "120|90" gives 120 and 90. A missing key, or
        /// a value without '|', makes the first use of Thumbnail fail during type initialization. A
        /// width or height of 0 turns that size off in BathSaveThumbnailImage.
        /// </summary>
        public static readonly int Pic2Height = Utils.GetIntValue(System.Configuration.ConfigurationSettings.AppSettings["PicSize2"].Split('|')[1], 0);
        public static readonly int Pic3Width = Utils.GetIntValue(System.Configuration.ConfigurationSettings.AppSettings["PicSize3"].Split('|')[0], 0);
        public static readonly int Pic3Height = Utils.GetIntValue(System.Configuration.ConfigurationSettings.AppSettings["PicSize3"].Split('|')[1], 0);
        public static readonly int Pic4Width = Utils.GetIntValue(System.Configuration.ConfigurationSettings.AppSettings["PicSize4"].Split('|')[0], 0);
        public static readonly int Pic4Height = Utils.GetIntValue(System.Configuration.ConfigurationSettings.AppSettings["PicSize4"].Split('|')[1], 0);
        public static readonly int Pic5Width = Utils.GetIntValue(System.Configuration.ConfigurationSettings.AppSettings["PicSize5"].Split('|')[0], 0);
        public static readonly int Pic5Height = Utils.GetIntValue(System.Configuration.ConfigurationSettings.AppSettings["PicSize5"].Split('|')[1], 0);
        public static readonly int Pic6Width = Utils.GetIntValue(System.Configuration.ConfigurationSettings.AppSettings["PicSize6"].Split('|')[0], 0);
        public static readonly int Pic6Height = Utils.GetIntValue(System.Configuration.ConfigurationSettings.AppSettings["PicSize6"].Split('|')[1], 0);
        //获取图片格式
        private static ImageFormat GetFormat(string fileName)
        {
            //获取图像格式  
            string ext = Path.GetExtension(fileName).ToLower().TrimStart('.');
            // The extension is compared lowercased and without its dot, so "a.JPEG" gives Jpeg;
            // unknown or missing extensions also give Jpeg.
            switch (ext)
            {
                case "jpg":
                case "jpeg":
                    return ImageFormat.Jpeg;
                case "bmp":
                    return ImageFormat.Bmp;
                case "png":
                    return ImageFormat.Png;
                case "gif":
                    return ImageFormat.Gif;
                default:
                    return ImageFormat.Jpeg;
            }
        }

        // 计算新尺寸
        private static Size GetNewSize(int orgWidth, int orgHeight, int width, int height)
        {
            int newWidth; int newHeight;
            // The longer side is set to its target and the other side is scaled by integer
            // division: 800×600 into 100×100 gives 100×75, and 600×800 gives 75×100. In the
            // landscape case the target height is not consulted, so 800×600 into 200×50 gives
            // 200×150.
            if (orgWidth > orgHeight)
            {
                newWidth = width;
                newHeight = (newWidth * orgHeight) / orgWidth;
            }
            else if (orgWidth < orgHeight)
            {
                newHeight = height;
                newWidth = (newHeight * orgWidth) / orgHeight;
            }
            else
            {
                // Square sources take the smaller target side for both dimensions, so 500×500 into
                // 120×80 gives 80×80.
                newWidth = width > height ? height : width;
                newHeight = newWidth;
            }

            Size newsize = new Size(newWidth, newHeight);

            return newsize;

        }

        /// <summary>
        /// Thumbnail callback
        /// </summary>
        public static bool ThumbnailCallback()
        {
            // Image.GetThumbnailImage requires this abort delegate, and returning false never asks
            // it to stop.
            return false;
        }

        //保存图片为thumbnail
        public static void SaveThumbnailImage(string sourceFileName, string thumbnailFileName, int Width, int Height)
        {
            // The encoding format follows the source file's extension, not thumbnailFileName's, so
            // a .png source saved as x.jpg still holds PNG data.
            ImageFormat format = GetFormat(sourceFileName);
            SaveImage(sourceFileName, thumbnailFileName, Width, Height, format);
        }
        /// <summary>
        /// 将图片保存成指定格式的图片
        /// </summary>
        /// <param name="sourceFileName">要缩小的那个文件路径+名字</param>
        /// <param name="thumbnailFileName">生成的图片路径+名字</param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="imgformat"></param>
        public static void SaveImage(string sourceFileName, string thumbnailFileName, int width, int height, ImageFormat imgformat)
        {
            //从文件取得图片对象，并使用流中嵌入的颜色管理信息 
            Image img = Image.FromFile(sourceFileName);
            // width and height pass through GetNewSize, so the result keeps the source's aspect
            // ratio within the box.
            Size newsize = GetNewSize(img.Width, img.Height, width, height);
            //一个用于中止 Image.GetThumbnailImage 方法执行的回调.  
            Image.GetThumbnailImageAbort callb = new Image.GetThumbnailImageAbort(ThumbnailCallback);
            Image newimg = img.GetThumbnailImage(newsize.Width, newsize.Height, callb, (IntPtr)0);
            // Image.FromFile keeps the source file locked until disposal. Disposing before saving
            // releases that lock, and the thumbnail is a separate image, so it stays usable.
            img.Dispose();
            newimg.Save(thumbnailFileName, imgformat);
            newimg.Dispose();
        }


        //保存图片为thumbnail 高清晰度的
        /// <summary>
        /// 指定参数生成缩图并保存缩图图片
        /// </summary>
        /// <param name="orgFileName">原始图片地址</param>
        /// <param name="newFileName">新地址</param>
        /// <param name="width">预设缩图宽度</param>
        /// <param name="height">预设缩图高度</param>
        public static void CreateThumbnailImage(string orgFileName, string newFileName, int width, int height)
        {
            //创建原始图片对象
            Image orgImg = Image.FromFile(orgFileName);
            Size newsize = GetNewSize(orgImg.Width, orgImg.Height, width, height);

            // The finally block releases the source even if drawing or saving throws; the canvas
            // and its Graphics are disposed only on success.
            try
            {
                //创建新的图片对象,bmp类型新建
                Image NewImg = new Bitmap(newsize.Width, newsize.Height);
                //创建图片处理graphics类型
                Graphics gh = Graphics.FromImage(NewImg);
                //把原始图像画到graphics上
                gh.InterpolationMode = InterpolationMode.High;
                gh.SmoothingMode = SmoothingMode.HighQuality;
                //清除画布,以白色背景重画
                gh.Clear(Color.White);
                // Draws the whole source, read from pixel (1,1) at its full width and height,
                // scaled into the full canvas. The white Clear shows through wherever the source
                // leaves pixels uncovered or transparent.
                gh.DrawImage(orgImg, new Rectangle(0, 0, NewImg.Width, NewImg.Height), 1, 1, orgImg.Width, orgImg.Height, GraphicsUnit.Pixel);
                //设置保存参数
                ImageCodecInfo[] codes = ImageCodecInfo.GetImageEncoders();
                ImageCodecInfo MyCode = null;
                // The last encoder whose MIME type contains "jpeg" is kept, so the output is JPEG
                // data whatever newFileName's extension is.
                foreach (ImageCodecInfo code in codes)
                {

                    if (code.MimeType.IndexOf("jpeg") > -1)
                    {
                        MyCode = code;
                    }
                }

                //定义保存
                EncoderParameters ep = new EncoderParameters();
                long[] qy = new long[1];
                // 100 is the top of the JPEG quality range, which favours fidelity over file size.
                qy[0] = 100;
                EncoderParameter eq = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy);
                ep.Param[0] = eq;

                if (MyCode != null)
                {
                    //保存图片
                    NewImg.Save(newFileName, MyCode, ep);
                }
                else
                {
                    // Without a JPEG encoder, the image is saved in whatever format Image.Save
                    // picks on its own.
                    NewImg.Save(newFileName);
                }


                gh.Dispose();
                NewImg.Dispose();
            }
            finally
            {
                orgImg.Dispose();
            }
        }
        //批量缩放图片
        public static void BathSaveThumbnailImage(string folder, string addPic1, string addPic2, string addPic3, string addPic4, string addPic5, string addPic6)
        {
            // All six lists must be non-empty or nothing is written, and a null list throws here.
            if (addPic1.Equals("") || addPic2.Equals("") || addPic3.Equals("") || addPic4.Equals("") || addPic5.Equals("") || addPic6.Equals(""))
                return;

            string[] pic1 = addPic1.Split('|');
            string[] pic2 = addPic2.Split('|');
            string[] pic3 = addPic3.Split('|');
            string[] pic4 = addPic4.Split('|');
            string[] pic5 = addPic5.Split('|');
            string[] pic6 = addPic6.Split('|');

            // pic1 lists the source names and drives the count. pic2–pic6 are output names matched
            // by index, so each needs at least as many entries as pic1. Names are appended
            // directly to folder, which must end in a separator: with "a.jpg|b.jpg" and
            // "a_2.jpg|b_2.jpg", folder+"a.jpg" is read and folder+"a_2.jpg" is written.
            for (int i = 0; i < pic1.Length; i++)
            {
                System.Drawing.Image img = System.Drawing.Image.FromFile(folder + pic1[i]);
                // Each size runs only when both of its configured dimensions are non-zero, and the
                // same opened source serves every size.
                if (Pic2Width != 0 && Pic2Height != 0)
                {
                    Size newsize = GetNewSize(img.Width, img.Height, Pic2Width, Pic2Height);
                    BathCreateThumbnailImage(img, folder + pic2[i], newsize);
                }
                if (Pic3Width != 0 && Pic3Height != 0)
                {
                    Size newsize = GetNewSize(img.Width, img.Height, Pic3Width, Pic3Height);
                    BathCreateThumbnailImage(img, folder + pic3[i], newsize);
                }
                if (Pic4Width != 0 && Pic4Height != 0)
                {
                    Size newsize = GetNewSize(img.Width, img.Height, Pic4Width, Pic4Height);
                    BathCreateThumbnailImage(img, folder + pic4[i], newsize);
                }
                if (Pic5Width != 0 && Pic5Height != 0)
                {
                    Size newsize = GetNewSize(img.Width, img.Height, Pic5Width, Pic5Height);
                    BathCreateThumbnailImage(img, folder + pic5[i], newsize);
                }
                if (Pic6Width != 0 && Pic6Height != 0)
                {
                    Size newsize = GetNewSize(img.Width, img.Height, Pic6Width, Pic6Height);
                    BathCreateThumbnailImage(img, folder + pic6[i], newsize);
                }
                // The source is disposed only after all sizes have been written, and only when
                // none of them threw.
                img.Dispose();
            }
        }
        /// <summary>
        /// Does the same drawing and JPEG saving as CreateThumbnailImage, but starts from an
        /// already opened image and a precomputed size. The caller keeps ownership of orgImg, which
        /// is not disposed here.
        /// </summary>
        public static void BathCreateThumbnailImage(System.Drawing.Image orgImg, string newFileName, Size newSize)
        {
            //创建新的图片对象,bmp类型新建
            Image NewImg = new Bitmap(newSize.Width, newSize.Height);
            //创建图片处理graphics类型
            Graphics gh = Graphics.FromImage(NewImg);
            //把原始图像画到graphics上
            gh.InterpolationMode = InterpolationMode.High;
            gh.SmoothingMode = SmoothingMode.HighQuality;
            //清除画布,以白色背景重画
            gh.Clear(Color.White);
            gh.DrawImage(orgImg, new Rectangle(0, 0, NewImg.Width, NewImg.Height), 1, 1, orgImg.Width, orgImg.Height, GraphicsUnit.Pixel);
            //设置保存参数
            ImageCodecInfo[] codes = ImageCodecInfo.GetImageEncoders();
            ImageCodecInfo MyCode = null;
            foreach (ImageCodecInfo code in codes)
            {

                if (code.MimeType.IndexOf("jpeg") > -1)
                {
                    MyCode = code;
                }
            }

            //定义保存
            EncoderParameters ep = new EncoderParameters();
            long[] qy = new long[1];
            qy[0] = 100;
            EncoderParameter eq = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy);
            ep.Param[0] = eq;

            if (MyCode != null)
            {
                //保存图片
                NewImg.Save(newFileName, MyCode, ep);
            }
            else
            {
                NewImg.Save(newFileName);
            }


            gh.Dispose();
            NewImg.Dispose();
        }
        /// <summary>
        /// 为图片添加水印
        /// </summary>
        /// <param name="filename">生成水印后图片的路径</param>
        /// <param name="sourcePicPath">要添加水印的图片路径</param>
        /// <param name="watermarkFileName">水印图片的路径</param>
        /// <param name="watermarkPos">水印位置</param>
        /// <param name="watermarkQuality">生成的新图片质量</param>
        /// <param name="watermarkTransparency">水印图片比例</param>
        public static void AddPicWatermark(string filename, string sourcePicPath, string watermarkFileName, string watermarkPos, int watermarkQuality, float watermarkTransparency)
        {
            Image Img = Image.FromFile(sourcePicPath);
            // Copying into a new Bitmap and disposing the loaded image releases the file lock, so
            // filename may equal sourcePicPath. The copy is also a bitmap that Graphics.FromImage
            // can draw on.
            Image sourceBitmap = new System.Drawing.Bitmap(Img);
            Img.Dispose();
            Graphics g = Graphics.FromImage(sourceBitmap);
            Image watermark = new System.Drawing.Bitmap(watermarkFileName);

            // A watermark at least as tall or as wide as the source stops the method before
            // anything is saved.
            if (watermark.Height >= sourceBitmap.Height || watermark.Width >= sourceBitmap.Width)
            {
                return;
            }
            //设置图像属性
            ImageAttributes imageAttributes = new ImageAttributes();

            // Opaque pure green in the watermark is remapped to fully transparent, so that colour
            // acts as a cut-out key.
            ColorMap colorMap = new ColorMap();
            colorMap.OldColor = Color.FromArgb(255, 0, 255, 0);
            colorMap.NewColor = Color.FromArgb(0, 0, 0, 0);

            ColorMap[] remapTable = { colorMap };

            imageAttributes.SetRemapTable(remapTable, ColorAdjustType.Bitmap);

            float transparency = 0.5F;
            // Only values in (0, 1] are taken; 0, negatives and values over 1 fall back to 0.5.
            if (watermarkTransparency > 0F && watermarkTransparency <= 1F)
            {
                transparency = watermarkTransparency;
            }


            // This is the identity matrix except for the alpha row, which multiplies each
            // watermark pixel's alpha by transparency. At 0.5 the opacity is halved and the
            // colours are unchanged.
            float[][] colorMatrixElements = {
												new float[]{1.0F, 0.0F, 0.0F, 0.0F, 0.0F},
												new float[]{0.0F, 1.0F, 0.0F, 0.0F, 0.0F},
												new float[]{0.0F, 0.0F, 1.0F, 0.0F, 0.0F},
												new float[]{0.0F, 0.0F, 0.0F, transparency, 0.0F},
												new float[]{0.0F, 0.0F, 0.0F, 0.0F, 1.0F}
											};

            ColorMatrix wmColorMatrix = new ColorMatrix(colorMatrixElements);

            imageAttributes.SetColorMatrix(wmColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

            //设置水印的位置
            int x = 0;
            // x holds the vertical offset and y the horizontal one; they are swapped into
            // Rectangle's left/top order when drawing.
            int y = 0;


            // Positions 1–9 run row by row over a 3×3 grid, from 1 at top-left to 9 at
            // bottom-right, and any other value keeps the top-left corner. With an 800×600 source
            // and a 200×100 watermark, "5" gives x=250 and y=300.
            switch (watermarkPos)
            {
                case "1":
                    x = 0;
                    y = 0;
                    break;
                case "2":
                    x = 0;
                    y = (sourceBitmap.Width - watermark.Width) / 2;
                    break;
                case "3":
                    x = 0;
                    y = sourceBitmap.Width - watermark.Width;
                    break;
                case "4":
                    x = (sourceBitmap.Height - watermark.Height) / 2;
                    y = 0;
                    break;
                case "5":
                    x = (sourceBitmap.Height - watermark.Height) / 2;
                    y = (sourceBitmap.Width - watermark.Width) / 2;
                    break;
                case "6":
                    x = (sourceBitmap.Height - watermark.Height) / 2;
                    y = sourceBitmap.Width - watermark.Width;
                    break;
                case "7":
                    x = sourceBitmap.Height - watermark.Height;
                    y = 0;
                    break;
                case "8":
                    x = sourceBitmap.Height - watermark.Height;
                    y = (sourceBitmap.Width - watermark.Width) / 2;
                    break;
                case "9":
                    x = sourceBitmap.Height - watermark.Height;
                    y = sourceBitmap.Width - watermark.Width;
                    break;
            }

            g.DrawImage(watermark, new Rectangle(y, x, watermark.Width, watermark.Height), 0, 0, watermark.Width, watermark.Height, GraphicsUnit.Pixel, imageAttributes);

            //保存文件
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
            ImageCodecInfo ici = null;
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.MimeType.IndexOf("jpeg") > -1)
                    ici = codec;
            }
            EncoderParameters ep = new EncoderParameters();
            long[] qy = new long[1];
            // As in the resize methods, the last JPEG encoder is used, and a quality outside 0–100
            // falls back to 80.
            if (watermarkQuality >= 0 && watermarkQuality <= 100)
            {
                qy[0] = watermarkQuality;//设置压缩的比例1-100
            }
            else
            {
                qy[0] = 80;
            }
            EncoderParameter eparam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy);
            ep.Param[0] = eparam;

            if (ici != null)
            {
                sourceBitmap.Save(filename, ici, ep);
            }
            else
            {
                sourceBitmap.Save(filename);
            }

            g.Dispose();
            sourceBitmap.Dispose();
            watermark.Dispose();
            imageAttributes.Dispose();
        }
        /// <summary>
        /// 图片加註文字水印
        /// </summary>
        /// <param name="img"></param>
        /// <param name="filename"></param>
        /// <param name="watermarkText"></param>
        /// <param name="watermarkStatus"></param>
        /// <param name="quality"></param>
        /// <param name="fontname"></param>
        /// <param name="fontsize"></param>
        public static void AddTextWatermark(Image img, string filename, string watermarkText, int watermarkStatus, int quality, string fontname, int fontsize)
        {
            // Draws onto img itself and disposes it at the end, so the caller hands the image
            // over. fontsize is in pixels rather than points because the Font uses
            // GraphicsUnit.Pixel.
            Graphics g = Graphics.FromImage(img);
            //实例化字体  
            Font f = new Font(fontname, fontsize, FontStyle.Regular, GraphicsUnit.Pixel);
            //定义宽度  
            SizeF crSize = new SizeF();
            crSize = g.MeasureString(watermarkText, f);

            //位置
            float xpos = 0;
            float ypos = 0;
            // Uses the same 1–9 grid as the image watermark, with margins of 1% of the image size
            // and the measured text size subtracted. A 1000-pixel-wide image with 200-pixel-wide
            // text at status 3 gives xpos 990−200=790. Other values leave the text at 0,0.
            switch (watermarkStatus)
            {
                case 1:
                    xpos = (float)img.Width * (float).01;
                    ypos = (float)img.Height * (float).01;
                    break;
                case 2:
                    xpos = ((float)img.Width * (float).50) - (crSize.Width / 2);
                    ypos = (float)img.Height * (float).01;
                    break;
                case 3:
                    xpos = ((float)img.Width * (float).99) - crSize.Width;
                    ypos = (float)img.Height * (float).01;
                    break;
                case 4:
                    xpos = (float)img.Width * (float).01;
                    ypos = ((float)img.Height * (float).50) - (crSize.Height / 2);
                    break;
                case 5:
                    xpos = ((float)img.Width * (float).50) - (crSize.Width / 2);
                    ypos = ((float)img.Height * (float).50) - (crSize.Height / 2);
                    break;
                case 6:
                    xpos = ((float)img.Width * (float).99) - crSize.Width;
                    ypos = ((float)img.Height * (float).50) - (crSize.Height / 2);
                    break;
                case 7:
                    xpos = (float)img.Width * (float).01;
                    ypos = ((float)img.Height * (float).99) - crSize.Height;
                    break;
                case 8:
                    xpos = ((float)img.Width * (float).50) - (crSize.Width / 2);
                    ypos = ((float)img.Height * (float).99) - crSize.Height;
                    break;
                case 9:
                    xpos = ((float)img.Width * (float).99) - crSize.Width;
                    ypos = ((float)img.Height * (float).99) - crSize.Height;
                    break;
            }
            //添加阴影
            g.DrawString(watermarkText, f, new SolidBrush(Color.White), xpos + 1, ypos + 1);
            // The white copy drawn just before sits one pixel down and right, beneath this black
            // text, so it shows as a shadow.
            g.DrawString(watermarkText, f, new SolidBrush(Color.Black), xpos, ypos);

            //保存模式  
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
            ImageCodecInfo ici = null;
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.MimeType.IndexOf("jpeg") > -1)
                    ici = codec;
            }
            EncoderParameters ep = new EncoderParameters();
            long[] qy = new long[1];
            // A quality outside 0–100 falls back to 80, and the file is JPEG-encoded whenever a
            // JPEG encoder exists.
            if (quality >= 0 && quality <= 100)
            {
                qy[0] = quality;//设置压缩的比例1-100
            }
            else
            {
                qy[0] = 80;
            }
            EncoderParameter eparam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy);
            ep.Param[0] = eparam;

            if (ici != null)
            {
                img.Save(filename, ici, ep);
            }
            else
            {
                img.Save(filename);
            }

            g.Dispose();
            img.Dispose();
        }
        /// <summary>
        /// 添加图片水印
        /// </summary>
        /// <param name="sourcePicPath">源图片路径</param>
        /// <param name="tempPicPath">生成路径</param>
        /// <param name="picType">图片类型: 1-商品图片 ; 2-商品缩略图</param>
        public static void AddPicWatermark(string sourcePicPath, string tempPicPath, int picType)
        {
            int x = 0;
            int y = 0;
            // picType 1 picks the large watermark GIF and any other value picks the small one.
            // Both paths are mapped from the site root, which needs a current HTTP request.
            string waterimage = picType == 1 ? HttpContext.Current.Server.MapPath("/Upload/waterImage_b.gif") : HttpContext.Current.Server.MapPath("/Upload/waterImage_s.gif");
            WaterMark water = new WaterMark(waterimage, 0.2f, 100, 100);

            Image img = Image.FromFile(sourcePicPath);
            // Utils.Position uses the same 1–9 grid and x/y naming as the other overload; any
            // other value keeps 0,0.
            switch (Utils.Position)
            {
                case "1":
                    x = 0;
                    y = 0;
                    break;
                case "2":
                    x = 0;
                    y = (img.Width - water.WaterImage.Width) / 2;
                    break;
                case "3":
                    x = 0;
                    y = img.Width - water.WaterImage.Width;
                    break;
                case "4":
                    x = (img.Height - water.WaterImage.Height) / 2;
                    y = 0;
                    break;
                case "5":
                    x = (img.Height - water.WaterImage.Height) / 2;
                    y = (img.Width - water.WaterImage.Width) / 2;
                    break;
                case "6":
                    x = (img.Height - water.WaterImage.Height) / 2;
                    y = img.Width - water.WaterImage.Width;
                    break;
                case "7":
                    x = img.Height - water.WaterImage.Height;
                    y = 0;
                    break;
                case "8":
                    x = img.Height - water.WaterImage.Height;
                    y = (img.Width - water.WaterImage.Width) / 2;
                    break;
                case "9":
                    x = img.Height - water.WaterImage.Height;
                    y = img.Width - water.WaterImage.Width;
                    break;
            }
            // y, the horizontal offset, is passed before x, the vertical one. Utils.Transparent is
            // parsed with float.Parse under the current culture and throws if it is not a number.
            Image img_bmp_out = water.Mark(img, water.WaterImage, y, x, float.Parse(Utils.Transparent));
            // The source is disposed before the result is saved, and the result is always saved as
            // JPEG with the encoder's default quality.
            img.Dispose();
            img_bmp_out.Save(tempPicPath, System.Drawing.Imaging.ImageFormat.Jpeg);
            img_bmp_out.Dispose();
        }
    }
}
