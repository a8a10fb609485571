/*
 * Renders WPF elements into image files and rescales the bitmap shown in an Image control.
 * SaveAsBmp, SaveAsJpeg and SaveAsPng differ only in the encoder they pass to SaveWithEncoder.
 * ScaleImage scales the current source and copies its pixels into a WriteableBitmap through
 * CopyBitmapPixels. It then turns that bitmap into a BitmapImage with
 * writeableBitmapToBitmapImage. convertBitmapTo96DPI re-encodes an image so WPF measures it at 96
 * DPI.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RenneVan
{
    public class ImageExporter
    {
        public static void SaveAsBmp(FrameworkElement component, string fileName)
        {
            var encoder = new BmpBitmapEncoder();
            SaveWithEncoder(component, fileName, encoder);
        }

        public static void SaveAsJpeg(FrameworkElement component, string fileName)
        {
            var encoder = new JpegBitmapEncoder();
            SaveWithEncoder(component, fileName, encoder);
        }

        public static void SaveAsPng(FrameworkElement component, string fileName)
        {
            var encoder = new PngBitmapEncoder();
            SaveWithEncoder(component, fileName, encoder);
        }

        public static void SaveWithEncoder(FrameworkElement component, string fileName, BitmapEncoder encoder)
        {
            // Uses the element's laid-out size truncated to whole pixels at 96 DPI, so one pixel
            // equals one device-independent unit; an element 150.7 units wide gives 150 pixels.
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)component.ActualWidth, (int)component.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                // The white rectangle is drawn first so transparent parts of the element come out
                // white in the file; the element is then painted over it through a VisualBrush.
                dc.DrawRectangle(Brushes.White, null, new Rect(new Point(), new Size(component.ActualWidth, component.ActualHeight)));
                VisualBrush vb = new VisualBrush(component);
                dc.DrawRectangle(vb,null, new Rect(new Point(), new Size(component.ActualWidth, component.ActualHeight)));
            }
            bitmap.Render(visual);
            bitmap.Render(component);
            
            BitmapFrame frame = BitmapFrame.Create(bitmap);
            encoder.Frames.Add(frame);

            using (var stream = File.Create(fileName))
            encoder.Save(stream);
        }

        public static void CopyBitmapPixels(BitmapSource source, WriteableBitmap wb, byte[] pixels) {
            // Stride is the byte length of one row: a 100-pixel-wide 32 bpp source gives 100 × 4 =
            // 400, and the pixels buffer must hold stride × height bytes.
            int stride = source.PixelWidth * (source.Format.BitsPerPixel / 8);
            source.CopyPixels(pixels, stride, 0);
            wb.WritePixels(new Int32Rect(0, 0, source.PixelWidth, source.PixelHeight), pixels, stride, 0);
        }

        /// <summary>
        /// The stream is rewound after saving. CacheOption OnLoad makes the image read the whole
        /// stream during EndInit, which is why the stream can be disposed before returning.
        /// </summary>
        public static BitmapImage writeableBitmapToBitmapImage(WriteableBitmap wbm)
        {
            BitmapImage bmImage = new BitmapImage();
            using (MemoryStream stream = new MemoryStream())
            {
                // The bitmap is round-tripped through PNG in memory because ScaleImage assigns a
                // BitmapImage, not a WriteableBitmap, as the control's new source.
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(wbm));
                encoder.Save(stream);
                stream.Position = 0;

                bmImage.BeginInit();
                bmImage.CacheOption = BitmapCacheOption.OnLoad;
                bmImage.StreamSource = stream;
                bmImage.EndInit();
            }
            return bmImage;
        }

        public static void ScaleImage(Image component, double scaleX, double scaleY) {
            if (component == null) return;
            // The current source must be a BitmapSource; the factors multiply its pixel size, so
            // 200×100 scaled by 0.5 and 0.5 becomes 100×50.
            TransformedBitmap tb = new TransformedBitmap((System.Windows.Media.Imaging.BitmapSource)component.Source, new ScaleTransform(scaleX, scaleY));
            WriteableBitmap wb = new WriteableBitmap(tb.PixelWidth, tb.PixelHeight, tb.DpiX, tb.DpiY, tb.Format, tb.Palette);
            byte[] pixels = new byte[tb.PixelWidth * (tb.Format.BitsPerPixel / 8) * tb.PixelHeight];
            CopyBitmapPixels(tb,wb,pixels);
            component.Source = writeableBitmapToBitmapImage(wb);
            // Source.Width and Height are in device-independent units derived from the bitmap's
            // DPI, so the control takes the image's logical size, not its pixel count.
            component.Width = component.Source.Width;
            component.Height = component.Source.Height;
        }

        public static BitmapImage convertBitmapTo96DPI(BitmapImage src)
        {
            int width = src.PixelWidth;
            int height = src.PixelHeight;
            int stride = width * src.Format.BitsPerPixel;
            byte[] pixelData = new byte[stride * height];
            src.CopyPixels(pixelData, stride, 0);
            // Only the DPI changes and the pixel format is kept; a 300-pixel-wide image stored at
            // 144 DPI, which WPF measures as 200 units, is measured as 300 units afterwards.
            BitmapSource img96 = BitmapSource.Create(width, height, 96, 96, src.Format, null, pixelData, stride);

            PngBitmapEncoder encoder = new PngBitmapEncoder();
            using (MemoryStream memoryStream = new MemoryStream())
            {
                encoder.Frames.Add(BitmapFrame.Create(img96));
                encoder.Save(memoryStream);
                memoryStream.Position = 0;

                // An initialised image cannot be changed, so a new one is decoded with OnLoad
                // before the stream is disposed.
                src = new BitmapImage();
                src.BeginInit();
                src.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                src.CacheOption = BitmapCacheOption.OnLoad;
                src.StreamSource = memoryStream;
                src.UriSource = null;
                src.EndInit();
            }
            return src;
        }
    }
}
