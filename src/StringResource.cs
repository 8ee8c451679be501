namespace DataONTAP.SystemSetup
{
    /// <summary>
    /// A user-visible text kept in one place, used as a string or as a format.
    /// </summary>
    public class StringResource
    {
        private readonly string _text;

        public StringResource(string text)
        {
            _text = text;
        }

        /// <summary>
        /// Fills the text's {0}, {1}... placeholders.
        /// </summary>
        public StringResource Format(params object[] args)
        {
            return new StringResource(string.Format(_text, args));
        }

        public static implicit operator StringResource(string text)
        {
            return new StringResource(text);
        }

        public static implicit operator string(StringResource resource)
        {
            return (resource == null) ? null : resource._text;
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
