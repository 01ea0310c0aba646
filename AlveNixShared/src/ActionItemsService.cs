/*
 * Holds one ZenleRenActionItems value behind a public property that reads and writes a private
 * one; the constructor sets nothing.
 */
#region snippet_GraphAPIUsing
using Microsoft.Graph;

#endregion

namespace AlveNix.Shared
{
    public class ActionItemsService
    {
        private ZenleRenActionItems ActionItems { get; set; }
        public ZenleRenActionItems Actionitems { get { return ActionItems; } set { ActionItems = value; } }

        public ActionItemsService()
        {
            
        }
    }
}
