/*
 * One extra meeting note: its text, the user who wrote it and the time it was raised.
 */
using System;
using System.Runtime.CompilerServices;


namespace AlveNix.Shared
{
    public class MeetingNotesItem
    {
        public string Contents { get; set; }
        public DateTime DateRaised { get; set; }
        public string User { get; set; }
    }
}
