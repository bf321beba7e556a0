/*
 * Lets the user pick an image file, checks its size against a limit read from the server, and
 * decodes it, returning the image together with its raw bytes. A cancelled dialog or an oversized
 * file hands back the caller's previous image with no bytes. A missing or undecodable file returns
 * LoadedImage.Empty after showing an error. The size limit is fetched on first use and kept once
 * the server supplies a value.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Brarovo.Common.Ui.Helpers;
using Brarovo.Data;
using Brarovo.GuiCommon.Properties;

namespace Brarovo.UI.Common.Helpers
{
    /// <summary> Загрузчик изображений. Позволяет загружать изображения из файла,
    /// включая функционал открыть диалог загрузки изображений и загрузку максимального размера файла с сервера. </summary>
    public class ImageLoader
    {
        private static ImageLoader instance;
        /// <summary>
        /// The shared instance is created on first access.
        /// </summary>
        public static ImageLoader INSTANCE { get { return instance ?? (instance = new ImageLoader());} }

        private const int BytesInMegabyte = 1024*1024;

        public LoadedImage LoadImage(IWin32Window parent, string defaultExt, Image oldImage)
        {
            return LoadImageWithBytes(parent, defaultExt, oldImage);
        }

        public LoadedImage LoadImageWithBytes(IWin32Window parent, string defaultExt, Image oldImage)
        {
            var fileName = string.Empty;
            using(var dialog=new OpenFileDialog {CheckFileExists = true, 
                                                        CheckPathExists = true, 
                                                        DefaultExt = defaultExt, 
                                                        Filter = Resources.BrarovoImageControlLoadImageFilter, 
                                                        Title = Resources.BrarovoImageControlLoadImageTitle
                                                 })
            {
                if (dialog.ShowDialog(parent) != DialogResult.OK)
                    return new LoadedImage(oldImage, null);
                fileName = dialog.FileName; 
            }

            long fileSize = 0;
            try
            {
                // Only FileNotFoundException is handled here; any other failure to read the length
                // propagates to the caller.
                fileSize = new FileInfo(fileName).Length;
            }
            catch (FileNotFoundException)
            {
                GuiUtil.ShowErrorMessage(parent, Resources.BrarovoImageControlFileNotFoundErrorMessage);
                return LoadedImage.Empty;
            }
            // With a limit of 5 MB this gives 5,242,880 bytes. When there is no limit, the value
            // is null and the comparison below is false, so any size passes.
            long? maxImageBytes = MaxImageSizeMb == null ? (long?)null : MaxImageSizeMb * BytesInMegabyte;
            if (fileSize > maxImageBytes)
            {
                // The message receives the limit in MB and the actual size in MB. For example, a
                // 6,291,456-byte file is reported as 6.
                GuiUtil.ShowErrorMessage(parent,
                                         string.Format(
                                             Resources.ImageLoaderMaximumImageSizeExceededErrorMessage, MaxImageSizeMb,
                                             fileSize / (double)BytesInMegabyte));
                return new LoadedImage(oldImage, null);
            }

            try
            {
                // The file is read once, and the image is decoded from a stream over the same
                // bytes, so the returned bytes match the image exactly.
                var bytes = File.ReadAllBytes(fileName);
                var image = Image.FromStream(new MemoryStream(bytes));
                return new LoadedImage(image, bytes);
            } 
            catch (Exception e) when (e is OutOfMemoryException || e is ArgumentException) 
            {
                GuiUtil.ShowErrorMessage(parent, Resources.BrarovoImageControlWrongFileType);
            }
            return LoadedImage.Empty;
        }

        private int? maxImageSizeMb;
        public int? MaxImageSizeMb
        {
            get
            {
                // Once the server has supplied a number, later reads return it without another
                // service call.
                if (maxImageSizeMb != null)
                    return maxImageSizeMb;

                var callResult = ServiceClientFactory.BrarovoSetupService.GetServerProperty("saved-image-max-size-mb");
                var maxImageSize = callResult.CallSync();
                // No value means no limit. int.Parse throws if the server returns a non-numeric
                // value, and nothing is cached in either case, so the next get asks the server again.
                maxImageSizeMb = string.IsNullOrEmpty(maxImageSize) ? (int?)null : int.Parse(maxImageSize);

                return maxImageSizeMb;
            }
        }
    }
}
