/*
 * Runs ImageLoader.LoadImage against a BackOfficeServer plugged in for each test. A file is chosen
 * through the open-file dialog the loader shows, and the text of any message box that follows is
 * captured. The size limit comes from a server property in megabytes, and the tests show how it is
 * read and kept after a successful read. Each test instance writes into its own temporary folder,
 * which Dispose deletes with everything in it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Brarovo.BackOffice;
using Brarovo.Common.Ui.Helpers;
using Brarovo.Framework.Common;
using Brarovo.UI.Common.Helpers;
using DevExpress.XtraEditors;
using Xunit;
using GuiRes = Brarovo.GuiCommon.Properties.Resources;

namespace Brarovo.UI.Common.Tests
{
    public class ImageLoaderTests : IDisposable
    {
        /// <summary>
        /// Server property key for the maximum image size in megabytes.
        /// </summary>
        private const string MaxSizeProperty = "saved-image-max-size-mb";
        private readonly BackOfficeServer server = new BackOfficeServer();
        /// <summary>
        /// A new Guid per test instance keeps the folders of different tests apart.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "imageloader-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Passed in as the current image, and expected back whenever a load is refused or
        /// cancelled.
        /// </summary>
        private readonly Image oldImage = new Bitmap(2, 2);

        public ImageLoaderTests()
        {
            Directory.CreateDirectory(folder);
            // The tests set this server's properties and expect the loader to read them, so it is
            // plugged in before any loader is built.
            server.PlugIn();
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>Picks the file in the open-file dialog, then answers the message box if one comes.</summary>
        private static LoadedImage Load(ImageLoader loader, string file, Image oldImage, out string message)
        {
            string shown = null;
            // The outer WhenShown catches a message box and records its text, while the inner one
            // answers the open-file dialog. The inner predicate matches only a form with an Open
            // button, because a message box is a Form too. When no box appears, message stays
            // null.
            var result = UiTestUtil.WhenShown<XtraMessageBoxForm, LoadedImage>(box =>
            {
                shown = ((XtraMessageBoxArgs)box.Tag).Text;
                box.Close();
            }, () => UiTestUtil.WhenShown<Form, LoadedImage>(dialog =>
            {
                var controls = dialog.Controls.Cast<Control>().ToList();
                // A null file stands for cancelling the dialog.
                if (file == null)
                {
                    controls.OfType<Button>().Single(b => b.Text == "Cancel").PerformClick();
                    return;
                }
                // The file path is typed into the editable combo box of the dialog, the one with
                // DropDown style.
                controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
            }, () => loader.LoadImage(null, "png", oldImage), f => f.Controls.OfType<Button>().Any(b => b.Text == "Open")));
            message = shown;
            return result;
        }

        [Fact]
        public void LoadsChosenPngWithItsBytes()
        {
            server.ServerProperties[MaxSizeProperty] = "1";
            var file = Path.Combine(folder, "logo.png");
            using (var bitmap = new Bitmap(3, 5))
                bitmap.Save(file, ImageFormat.Png);

            var loaded = Load(new ImageLoader(), file, oldImage, out var message);

            Assert.Null(message);
            Assert.Equal(new Size(3, 5), loaded.Image.Size);
            // Bytes holds the file content exactly as it is on disk.
            Assert.Equal(File.ReadAllBytes(file), loaded.Bytes);
        }

        [Fact]
        public void LimitComesFromTheServerOnceAndIsAskedAgainAfterAnError()
        {
            var loader = new ImageLoader();
            // With the property missing, the getter throws. An empty value means no limit (null).
            // Once "5" has been read, it is kept even after the property is removed, but a failed
            // read is tried again on the next access.
            Assert.Throws<BrarovoException>(() => loader.MaxImageSizeMb);
            server.ServerProperties[MaxSizeProperty] = "";
            Assert.Null(loader.MaxImageSizeMb);

            server.ServerProperties[MaxSizeProperty] = "5";
            Assert.Equal(5, loader.MaxImageSizeMb);
            server.ServerProperties.Remove(MaxSizeProperty);
            Assert.Equal(5, loader.MaxImageSizeMb);
        }

        [Fact]
        public void FileOverTheLimitIsRefusedAndTheOldImageKept()
        {
            server.ServerProperties[MaxSizeProperty] = "1";
            var file = Path.Combine(folder, "big.png");
            // The file is 1.5 MiB of zero bytes, so the message is formatted with the limit 1 and
            // the size 1572864 / 1048576 = 1.5.
            File.WriteAllBytes(file, new byte[1024 * 1024 + 512 * 1024]);

            var loaded = Load(new ImageLoader(), file, oldImage, out var message);

            Assert.Equal(string.Format(GuiRes.ImageLoaderMaximumImageSizeExceededErrorMessage, 1, 1.5), message);
            Assert.Same(oldImage, loaded.Image);
            // A refused file hands back the old image with no bytes.
            Assert.Null(loaded.Bytes);
        }

        [Fact]
        public void NonImageIsReportedAndCancelKeepsTheOldImage()
        {
            server.ServerProperties[MaxSizeProperty] = "1";
            var file = Path.Combine(folder, "notes.png");
            // Text behind a .png extension is reported as the wrong file type. The result is then
            // the shared LoadedImage.Empty, not the old image.
            File.WriteAllText(file, "not an image");
            var loader = new ImageLoader();

            var loaded = Load(loader, file, oldImage, out var message);
            Assert.Equal(GuiRes.BrarovoImageControlWrongFileType, message);
            Assert.Same(LoadedImage.Empty, loaded);

            // Cancelling the dialog shows no message and keeps the old image without bytes.
            loaded = Load(loader, null, oldImage, out message);
            Assert.Null(message);
            Assert.Same(oldImage, loaded.Image);
            Assert.Null(loaded.Bytes);
        }
    }
}
