using System.Collections;
using System.IO;
using UnityEngine;

namespace GalroLio.Assets.Loading
{
    public static class MediaFileLoader
    {
        /// <summary>
        /// Loads a png file into a Texture2D bypassing unity's image streaming limitations.
        /// Note that this method is slow, so it does not support asynchronicity.
        /// </summary>
        /// <param name="filePath">The file path to load the image from.</param>
        /// <returns>The loaded texture on success. Null on failure.</returns>
        public static Texture2D LoadPNG(string filePath)
        {
            Texture2D tex = null;

            // A missing file returns null. A file that exists but can't be decoded still returns a
            // texture, because the LoadImage result is not checked.
            if (File.Exists(filePath)) {
                byte[] fileData = File.ReadAllBytes(filePath);
                // The 16x16 size is only a placeholder, since LoadImage resizes the texture to the
                // image.
                tex = new Texture2D(16, 16);
                tex.LoadImage(fileData);
            }
            return tex;
        }


        public delegate void LoadingComplete(bool isImage, string filePath, Texture2D texture);

        /// <summary>
        /// Loads a media file from a file path..
        /// </summary>
        /// <param name="fileToLoad">The file path to load the media from.</param>
        /// <param name="onComplete">Called with the result once loading has finished.</param>
        public static IEnumerator LoadMadiaFile(string fileToLoad, LoadingComplete onComplete)
        {
            string fileExtension = Path.GetExtension(fileToLoad);
            // The extension check is case-sensitive, so ".PNG" falls through to the non-image
            // path.
            bool isImage = fileExtension == ".png" || fileExtension == ".jpg";

            // when loading an Image file
            if (isImage)
            {
                // Three slashes plus the path make a file URL. Paths that already begin with '/'
                // end up with four.
                WWW www = new WWW("file:///" + fileToLoad);
                yield return www;

                // Any error passes null, so callers have to handle a null texture even for image
                // files.
                if (www.error == null) {
                    onComplete(isImage, fileToLoad, www.texture);
                } else {
                    onComplete(isImage, fileToLoad, null);
                }
            }
            else if (fileExtension == ".mp4") // video files are not loaded
            {
                // onComplete is called once on every path before the coroutine ends.
                onComplete(isImage, fileToLoad, null);
                yield return null;
            }
            else
            {
                onComplete(isImage, fileToLoad, null);
                yield return null;
            }
        }
    }
}
