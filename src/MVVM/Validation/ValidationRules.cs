/*
 * Holds regular-expression patterns for input fields and the matching message templates, in which
 * {0} usually takes a property's display name.
 */
namespace DataONTAP.SystemSetup.MVVM.Validation
{
    /// <summary>
    /// Class ValidationRules.
    /// </summary>
    public class ValidationRules
    {
        /// <summary>
        /// Regular Expression for the password.
        /// </summary>
        public const string Password = @"(?=.*\d)(?=.*[a-zA-Z])(^.{8,64})$";
        /// <summary>
        /// Regular Expression for the domain name.
        /// </summary>
        public const string Domain = @"^[a-zA-Z0-9][-\.a-zA-Z0-9]*$";
        /// <summary>
        /// Regular Expression for the host name.
        /// </summary>
        public const string HostName = @"^[a-zA-Z][-a-zA-Z0-9]*$";
        /// <summary>
        /// Regular Expression for the VserverName
        /// </summary>
        public const string VserverName = @"^[a-zA-Z][-a-zA-Z0-9]*";
        /// <summary>
        /// Regular Expression for the VolumeName
        /// </summary>
        public const string Volume = @"(^[a-zA-Z_][a-zA-Z0-9_]*$)|(^$)";
        /// <summary>
        /// Regular Expression for the licence key
        /// </summary>
        public const string LicenseKey = @"^[A-Z]+$";
    }

    /// <summary>
    /// Class ValidationErrors.
    /// </summary>
    public class ValidationErrors
    {
        /// <summary>
        /// Pairs with the Password pattern, which needs at least one digit, at least one letter and
        /// 8 to 64 characters in total.
        /// </summary>
        public const string Password = "{0} must have both letters and numbers and must contain at least 8 characters";
        /// <summary>
        /// Contains a line break, so it shows on two lines.
        /// </summary>
        public const string Domain = "{0} may contain only letters, numbers, \"-\" (hyphen) \nand \".\" (dot) and must start with letter or number";
        public const string VserverName = "{0} may contain only letters, numbers and \"-\" (hyphen) and must start with letter";
        public const string HostName = "{0} may contain only letters, numbers and \"-\" (hyphen) and must start with letter";
        public const string Required = "{0} is required";
        public const string Incorrect = "{0} is incorrect";
        /// <summary>
        /// Takes two arguments: the value's name and what it is in use by.
        /// </summary>
        public const string IPAddressInUse = "{0} is in use by {1}";
        public const string SizeInRange = "{0} must be between 20MB and 16TB";
        /// <summary>
        /// UniqueAttribute fills {0} with the comma-separated display names of all properties
        /// sharing a value, for example "The following values are not unique: Node 1 IP, Node 2
        /// IP".
        /// </summary>
        public const string NotUnique = "The following values are not unique: {0}";
        public const string PasswordsNotUnique = "Passwords must match";
        public const string SubnetAddress = "{0} and network mask result in an invalid IP address";
        public const string BroadcastAddress = "{0} and network mask result in an invalid IP address";
        /// <summary>
        /// Takes two arguments: the reference's name and, in parentheses, a second value.
        /// </summary>
        public const string NotSameSubnet = "Not all IP addresses are on the same subnet as {0} ({1})";
        public const string NotSameSubnet1 = "{0} is not on the required subnet";
        public const string OneIsRequired = "At least one DNS server address is required";
        /// <summary>
        /// {0} names the controlling value and {1} lists the values still missing.
        /// </summary>
        public const string RequiredIf = "Following values are required if {0} is set: {1}";
        /// <summary>
        /// {1} and {2} take the lower and upper bounds.
        /// </summary>
        public const string Length = "{0} must have length between {1} and {2}";
        public const string LengthMin = "{0} must be no shorter than {1} characters";
        public const string LengthMax = "{0} must be no longer than {1} characters";
        public const string LengthFixed = "{0} must be exactly {1} characters";
        /// <summary>
        /// The Volume pattern also accepts an empty value, so only non-empty input can fail it.
        /// </summary>
        public const string Volume = "{0} must contain only letters, numbers and underscores and may not start with a number";
        /// <summary>
        /// The LicenseKey pattern needs at least one capital letter and nothing else, so an empty
        /// key fails too.
        /// </summary>
        public const string LicenseKey = "{0} must contain only capital letters (A-Z)";
        /// <summary>
        /// The arguments are swapped compared with the others: {1} is the name and {0} the keyword
        /// list.
        /// </summary>
        public const string Keywords = "{1} cannot contain the following keywords: {0}.";
        public const string VserverNotUnique1 = "Storage virtual machine name {0} must not be the same as the Active Directory domain";
        public const string VserverNotUnique2 = "Storage virtual machine name {0} must not be the same as the Active Directory domain. Go back and change SVM name or select a different domain";

        /// <summary>
        /// Has no placeholder, so formatting it with arguments leaves it unchanged.
        /// </summary>
        public const string WrongLength = "Wrong length";
    }
}
