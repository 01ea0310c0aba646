/*
 * Holds the signed-in user's profile, filled from Microsoft Graph by PopulateAsync, plus a domain
 * taken from the email.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using System.Linq;
using System;

namespace AlveNix.Shared
{
    public class ZenleRenUser
    {
        
        public string domain
        {
            // Takes the text after the first '@'; it throws when Email is null or has no '@', so
            // read it only after PopulateAsync found a mail address.
            get { return this.Email.Split('@')[1]; }
        }
        public string? DisplayName { get; set; }
        public string? Email { get; set; }
        public string? JobTitle { get; set; }
        public string? Location { get; set; }
        public string? Phone { get; set; }
        public User User { get; set; }
        public async Task PopulateAsync(Microsoft.Graph.GraphServiceClient _graph)
        {
            this.User = await _graph.Me
                .GetAsync();
            this.DisplayName = User.DisplayName;
            this.Email = User.Mail;
            this.JobTitle = User.JobTitle;
            this.Location = User.OfficeLocation;
            // Only the first business phone is kept; with none, Phone keeps whatever it held
            // before.
            if (User.BusinessPhones != null && User.BusinessPhones.Any())
            {
                this.Phone = User.BusinessPhones.FirstOrDefault();


            }
        }
            
        
    }
    
}
