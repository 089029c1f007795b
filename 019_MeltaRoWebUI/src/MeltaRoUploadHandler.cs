/*
 * Receives one uploaded image in the Filedata field and stores it in a folder that must resolve
 * under /Upload/. It then derives middle and small resized copies, using sizes from Utils
 * settings. The saved name is an MD5-based string built from the original name and the current
 * tick count, with _b, _m and _s suffixes for the full, middle and small files. When
 * Utils.WaterMark is "1", AddPicWatermark stamps the full and middle files in place. The reply is
 * folder*name*extension on success and an empty body on any rejection.
 */
using System;
using System.Web;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MeltaRo.Common;
using MarkSpace;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// FileUploadHandler 的摘要说明
    /// </summary>
    public class MeltaRoUploadHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            context.Response.Charset = "utf-8";

            HttpPostedFile file = context.Request.Files["Filedata"];//得到上传的文件
            string fn = HttpContext.Current.Server.MapPath(context.Request["folder"]);//得到存放文件的路径
            // GetFullPath resolves segments such as ".." before the prefix test, so a folder like
            // /Upload/../bin is rejected before any directory is created.
            if (!Path.GetFullPath(fn).StartsWith(HttpContext.Current.Server.MapPath("/Upload/"), StringComparison.OrdinalIgnoreCase))//存放路径须在上传文件夹内
            {
                context.Response.Write("");
                return;
            }
            if (file != null)//判断文件是否为空
            {
                if (!Directory.Exists(fn))//判断该路径是否存在
                {
                    Directory.CreateDirectory(fn);//不存在即创建该路径
                }
                string tmpfilename = file.FileName;//得到文件原来的名字
                //得到上传文件的后缀名
                int i = tmpfilename.LastIndexOf(".");
                // With no dot, i is -1 and Substring returns the whole name, which the i < 0 test
                // then rejects. For "a.b.png" the extension is "png".
                string tmpfilenameext = tmpfilename.Substring(i + 1, tmpfilename.Length - i - 1);
                // The extension must match one listed by an installed image decoder, so only
                // formats GDI+ can read are accepted.
                if (i < 0 || !IsImageExtension(tmpfilenameext))
                {
                    context.Response.Write("");
                    return;
                }

                // Appending the tick count makes two uploads with the same name hash to different
                // base names.
                tmpfilename += System.DateTime.Now.Ticks.ToString();//将时间在合并进去待MD5加密后就是随机文件名
                tmpfilename = MeltaRoEncrypt.MD5Encrypt(tmpfilename, 16);//加密得到新的文件名；
                //生成文件名
                string fileName_b = tmpfilename + "_b" + "." + tmpfilenameext;
                string fileName_m = tmpfilename + "_m" + "." + tmpfilenameext;
                string fileName_s = tmpfilename + "_s" + "." + tmpfilenameext;
                //以新的名字保存到服务器上
                file.SaveAs(fn + fileName_b);
                //处理大图
                Thumbnail.CreateThumbnailImage(fn + fileName_b, fn + fileName_m,
                    int.Parse(MeltaRo.Common.Utils.MiddlePictureWidth),
                    int.Parse(MeltaRo.Common.Utils.MiddlePictureHeight));
                //处理缩略图
                Thumbnail.CreateThumbnailImage(fn + fileName_b, fn + fileName_s,
                    int.Parse(MeltaRo.Common.Utils.SmallPictureWidth),
                    int.Parse(MeltaRo.Common.Utils.SmallPictureHeight));

                //加水印
                if (MeltaRo.Common.Utils.WaterMark.Equals("1"))
                {
                    // Watermarking runs after both copies were made from the unmarked full image,
                    // so the small copy stays unmarked. The full and middle files both use the
                    // mark size chosen by WaterMarkSize.
                    AddPicWatermark(fn + fileName_b, fn + fileName_b + "temp.jpg", MeltaRo.Common.Utils.WaterMarkSize.Equals("1") ? 1 : 0);
                    AddPicWatermark(fn + fileName_m, fn + fileName_m + "temp.jpg", MeltaRo.Common.Utils.WaterMarkSize.Equals("1") ? 1 : 0);

                }
                // The reply gives the folder, the bare base name and the extension, joined by '*'.
                // Each stored file name is rebuilt by adding _b, _m or _s and the extension to the
                // base name.
                context.Response.Write(context.Request["folder"] + "*" + tmpfilename + "*" + tmpfilenameext);
            }
            else
            {
                context.Response.Write("");
            }
        }

        /// <summary>
        /// Compares ext case-insensitively with each decoder's FilenameExtension list, such as
        /// "*.JPG;*.JPEG", after trimming spaces and the leading "*.". For example, "jpg" matches
        /// that list.
        /// </summary>
        private static bool IsImageExtension(string ext)
        {
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageDecoders())
            {
                foreach (string pattern in codec.FilenameExtension.Split(';'))
                {
                    if (string.Equals(pattern.Trim().TrimStart('*', '.'), ext, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Stamps a watermark onto the image at sourcePicPath and replaces that file with the
        /// result. picType 1 picks waterImage_b.gif, and any other value picks waterImage_s.gif.
        /// </summary>
        public void AddPicWatermark(string sourcePicPath, string tempPicPath, int picType)
        {
            int ypos = 0;
            int xpos = 0;
            //两种类型水印图片

            string waterPicPath = "";
            if (picType == 1)
            {
                waterPicPath = HttpContext.Current.Server.MapPath("/Upload/waterImage_b.gif");
            }
            else
            {
                waterPicPath = HttpContext.Current.Server.MapPath("/Upload/waterImage_s.gif");
            }

            MarkSpace.WaterMark objwm = new MarkSpace.WaterMark(waterPicPath, 0.2F, 100, 100);
            System.Drawing.Image image = System.Drawing.Image.FromFile(sourcePicPath);
           
            // Position "1" to "9" picks a cell of a 3×3 grid read row by row from the top left.
            // For an 800×600 image and a 100×50 mark, "5" gives x 350 and y 275. Any other value
            // keeps 0,0.
            switch (Utils.Position)
            {
                case "1":
                    ypos = 0;
                    xpos = 0;
                    break;
                case "2":
                    ypos = 0;
                    xpos = (image.Width - objwm.WaterImage.Width) / 2;
                    break;
                case "3":
                    ypos = 0;
                    xpos = (image.Width - objwm.WaterImage.Width);
                    break;
                case "4":
                    ypos = (image.Height - objwm.WaterImage.Height) / 2;
                    xpos = 0;
                    break;
                case "5":
                    ypos = (image.Height - objwm.WaterImage.Height) / 2;
                    xpos = (image.Width - objwm.WaterImage.Width) / 2;
                    break;
                case "6":
                    ypos = (image.Height - objwm.WaterImage.Height) / 2;
                    xpos = (image.Width - objwm.WaterImage.Width);
                    break;
                case "7":
                    ypos = (image.Height - objwm.WaterImage.Height);
                    xpos = 0;
                    break;
                case "8":
                    ypos = (image.Height - objwm.WaterImage.Height);
                    xpos = (image.Width - objwm.WaterImage.Width) / 2;
                    break;
                case "9":
                    ypos = (image.Height - objwm.WaterImage.Height);
                    xpos = (image.Width - objwm.WaterImage.Width);
                    break;
            }

            System.Drawing.Image newImage = objwm.Mark(
            image,
            objwm.WaterImage,
            xpos,
                ypos, int.Parse(MeltaRo.Common.Utils.Transparent));

            // Image.FromFile keeps the source file locked until the image is disposed, so it is
            // released here before the file is deleted and replaced.
            image.Dispose();
            // The result is written as JPEG data even when the path keeps another extension such
            // as .png.
            newImage.Save(tempPicPath, System.Drawing.Imaging.ImageFormat.Jpeg);
            newImage.Dispose();
            String sourcefile = sourcePicPath;
            // Deleting the source and then moving the temporary file onto its path swaps in the
            // marked image under the original name.
            System.IO.File.Delete(sourcePicPath);
            System.IO.File.Move(tempPicPath, sourcefile);
            System.IO.File.Delete(tempPicPath);
        }

        public bool IsReusable
        {
            get
            {
                // Returning false means each request is handled by a new instance.
                return false;
            }
        }


    }
}
