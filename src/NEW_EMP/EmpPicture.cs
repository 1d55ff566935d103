/*
 * Loads an employee's photo from the photo folder. It tries the .jpg file before the .png and
 * returns null when neither exists.
 */
using System.Drawing;
using System.IO;

namespace NEW_EMP
{
    /// <summary>
    /// The staff photos: <employee id>.jpg or .png in the photo folder
    /// </summary>
    public class EmpPicture
    {
        public static Image Get(uint id)
        {
            foreach (string ext in new string[] { ".jpg", ".png" })
            {
                string path = Path.Combine(TELBELIA.Environment.Current.PhotoFolder, id + ext);
                if (!File.Exists(path)) continue;
                using (FileStream fs = File.OpenRead(path))
                {
                    // Copying into a Bitmap lets the loaded image and the stream be disposed, so
                    // the file is not left open.
                    using (Image image = Image.FromStream(fs)) return new Bitmap(image);
                }
            }
            return null;
        }
    }
}
