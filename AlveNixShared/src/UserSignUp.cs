/*
 * Sign-up details for a user: name, email and license data, with IndividualLicense defaulting to
 * true and Version to a fixed string.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System;


namespace AlveNix.Shared
{
    public class UserSignUp
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string License { get; set; }
        public bool IndividualLicense { get; set; } = true;
        public DateTime LicenseExpiry { get; set; }
        public string Version { get; set; } = "1.2.104";



    }
}
