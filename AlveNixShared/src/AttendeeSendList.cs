/*
 * Wraps Microsoft Graph meeting attendees so each one carries a Send flag, and tells whether an
 * attendee shares an email domain with a given address. The list constructor copies every attendee
 * in order into a new AttendeeSendItem, giving all of them the same flag. The parameterless
 * constructor starts with an empty list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Graph;
using Microsoft.Graph.Models;

namespace AlveNix.Shared
{
    public class AttendeeSendList
    {
        //* --------------------------------------------------------------------
        //* Globals
        //* --------------------------------------------------------------------
        //

        public List<AttendeeSendItem> Attendees { get; set; }

        //* ********************************************************************
        //* Constructor when _Graph IEnumerable of Graph Attendees
        //* *******************************************************************
        //
        public AttendeeSendList()
        {
            Attendees = new List<AttendeeSendItem>();
        }
        public AttendeeSendList(IEnumerable<Microsoft.Graph.Models.Attendee> graphAttendees, bool sendStatus)
        {
            Attendees = new List<AttendeeSendItem>();

            // An empty sequence gives an empty list; a null one throws when the loop begins.
            foreach (var attendee in graphAttendees)
            {
                var attendeesenditem = new AttendeeSendItem()
                {
                    Attendee = attendee,
                    Send = sendStatus
                };

                Attendees.Add(attendeesenditem);
            }
        }

    }
    public class AttendeeSendItem
    {
        //* --------------------------------------------------------------------
        //* Globals
        //* --------------------------------------------------------------------
        //
        public Attendee? Attendee { get; set; }
        public bool Send { get; set; }

        //* ********************************************************************
        //* Internal() - does the email address domain match, then this is a
        //* internal attendee
        //* ********************************************************************
        //
        //
        public bool Internal(string EmailAddress)
        {
            var domain1 = EmailAddress.Split('@')[1];
            // Attendee and its EmailAddress are dereferenced directly, so both must be set before
            // calling.
            var domain2 = this.Attendee.EmailAddress.Address.Split('@')[1];

            if (string.Equals(domain1, domain2, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
