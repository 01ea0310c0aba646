/*
 * Holds a list of project id and name pairs; the constructor starts the list empty, so Items is
 * never null after construction.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace AlveNix.Shared
{
    public class Projects
    {
         
        
        public List<ProjectPoco> Items { get; set; }
        public Projects()
        { this.Items = new List<ProjectPoco>(); }
        
    }

    public class ProjectPoco
    {
        public string Id {get; set;}
        public string Name {get; set;}
    }
   
}
