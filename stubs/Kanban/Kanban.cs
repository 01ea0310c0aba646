// Stand-in for Syncfusion's Blazor Kanban (Syncfusion.Blazor.Kanban), which is not served here: a
// small working board with only the members that Project.cs sets. It draws one column per
// KanbanColumn, in their order, and in each a card for every item of DataSource whose KeyField
// property holds one of the column's KeyField values, showing the card's HeaderField and
// ContentField property values.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Kanban
{
    /// <summary>
    /// What the columns and card settings inside a board tell it about themselves.
    /// </summary>
    public class KanbanLayout
    {
        public List<KanbanColumn> Columns { get; } = new List<KanbanColumn>();
        public KanbanCardSettings? Cards { get; set; }
        public Action Changed { get; set; } = () => { };
    }

    public class SfKanban<TValue> : ComponentBase
    {
        [Parameter] public string? KeyField { get; set; }
        [Parameter] public IEnumerable<TValue>? DataSource { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }

        private readonly KanbanLayout layout = new KanbanLayout();

        protected override void OnInitialized()
        {
            layout.Changed = StateHasChanged;
        }

        private static string? Read(TValue item, string? property) =>
            property == null ? null : typeof(TValue).GetProperty(property)?.GetValue(item)?.ToString();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<KanbanLayout>>(0);
            builder.AddAttribute(1, "Value", layout);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "kanban");
            builder.AddAttribute(6, "style", "display:flex;gap:1rem;align-items:flex-start;");
            foreach (var column in layout.Columns)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "kanban-column");
                builder.AddAttribute(9, "style", "flex:1;");
                builder.OpenElement(10, "h4");
                builder.AddContent(11, column.HeaderText);
                builder.CloseElement();
                foreach (var item in DataSource ?? Enumerable.Empty<TValue>())
                {
                    if (column.KeyField?.Contains(Read(item, KeyField)) == true)
                    {
                        builder.OpenElement(12, "div");
                        builder.AddAttribute(13, "class", "kanban-card card card-body");
                        builder.OpenElement(14, "strong");
                        builder.AddContent(15, Read(item, layout.Cards?.HeaderField));
                        builder.CloseElement();
                        builder.OpenElement(16, "div");
                        builder.AddContent(17, Read(item, layout.Cards?.ContentField));
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }

    public class KanbanColumns : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, ChildContent);
        }
    }

    public class KanbanColumn : ComponentBase, IDisposable
    {
        [CascadingParameter] public KanbanLayout? Layout { get; set; }
        [Parameter] public string? HeaderText { get; set; }
        [Parameter] public List<string>? KeyField { get; set; }

        private string shown = "";

        protected override void OnInitialized()
        {
            Layout?.Columns.Add(this);
        }

        // The board is drawn again only when the column's header or keys changed, so a board
        // that draws its columns anew does not loop.
        protected override void OnParametersSet()
        {
            var now = HeaderText + "\n" + string.Join("\n", KeyField ?? []);
            if (now != shown)
            {
                shown = now;
                Layout?.Changed();
            }
        }

        public void Dispose()
        {
            Layout?.Columns.Remove(this);
            Layout?.Changed();
        }
    }

    public class KanbanCardSettings : ComponentBase
    {
        [CascadingParameter] public KanbanLayout? Layout { get; set; }
        [Parameter] public string? HeaderField { get; set; }
        [Parameter] public string? ContentField { get; set; }

        protected override void OnInitialized()
        {
            if (Layout != null)
            {
                Layout.Cards = this;
                Layout.Changed();
            }
        }
    }
}
