/*
 * Carries dashboard figures: counts of meetings, projects, action items and contacts, ready flags
 * for three of them, and a projects list. The constructor sets nothing, so flags start false,
 * counts at zero and the list null.
 */
namespace AlveNix.Shared
{
    public class DashboardStats
    {

        //* -------------------------------------------
        //* Variables
        //* -------------------------------------------
        //
        public bool meetingsready { get; set; }
        public bool projectsready { get; set; }
        public bool actionitemsready { get; set; }
        public int meetings { get; set; }
        public int projects { get; set; }
        public int actionitems { get; set; }
        public int contacts { get; set; }
        public Projects projectsList { get; set; }
        public DashboardStats()
        {

        }
    }
}
