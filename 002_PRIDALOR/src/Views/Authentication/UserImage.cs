namespace PRIDALOR.Views.Authentication
{
    /// <summary>
    /// Holds image bytes and their thumbnail side by side; both may be null.
    /// </summary>
    public class UserImage
    {
        /// <summary>
        /// Gets or sets the byte stream.
        /// </summary>
        /// <value>
        /// The byte stream.
        /// </value>
        public byte[] ByteStream { get; set; }

        /// <summary>
        /// Gets or sets the thumbnail bytes.
        /// </summary>
        /// <value>
        /// The thumbnail bytes.
        /// </value>
        public byte[] ThumbnailBytes { get; set; }
    }
}
