using System.Text.RegularExpressions;

namespace DataONTAP.SystemSetup.Model.Validation
{
    /// <summary>
    /// Fails when the text holds a character matched by the pattern of wrong letters, e.g.
    /// "[^A-Za-z0-9-]" for a host name.
    /// </summary>
    public class WrongLettersRule : IValidationRule<string>
    {
        private readonly Regex _wrongLetters;

        public WrongLettersRule(string wrongLettersPattern)
        {
            _wrongLetters = new Regex(wrongLettersPattern);
        }

        public bool Stopper
        {
            get { return false; }
        }

        public bool Check(string value)
        {
            return value == null || !_wrongLetters.IsMatch(value);
        }

        public string GetErrorText()
        {
            return ResourceStrings.WrongLettersRule_ContainsWrongCharacter();
        }
    }
}
