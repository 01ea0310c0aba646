/*
 * Defines an agenda as a named list of items, with the item list created empty so a new Agenda
 * never has a null Items. Each AgendaItem carries a title, description, owner, percentage and
 * duration, plus an EditMode flag. PreviousName and isTemplate sit beside Name and Description as
 * plain settable values.
 */
using System;
using System.Collections.Generic;

namespace AlveNix.Shared
{
    public class Agenda
    {
        //* --------------------------------------------------------------------
        //* Globals
        //* --------------------------------------------------------------------
        //
        public List<AgendaItem> Items { get; set; }
        public string? Name { get; set; }
        public string? PreviousName { get; set; }
        public string? Description { get; set; }
        public bool isTemplate { get; set; }

        public Agenda()
        {
            // Starting Items empty lets callers add to it at once without a null check.
            Items = new List<AgendaItem>();
        }
    }
    public class AgendaItem 
    {
        //* --------------------------------------------------------------------
        //* Globals
        //* --------------------------------------------------------------------
        //
        //* items that will be written to file
        //* 
        public string? Title { get; set; }
        public string? Description { get; set; }
        public string? Owner { get; set; }
        public decimal Percentage { get; set; }
        public TimeSpan Duration { get; set; }
        public bool EditMode { get; set; }
        public AgendaItem()
        {
            
        }
    }
    
}
