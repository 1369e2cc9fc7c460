/*
 * Internal contracts for a collapsible widget. The body can be collapsed or expanded. The title
 * raises Collapse and exposes a read-only collapsed state.
 */
using System;

namespace CylaNix.Interfaces.InterfaceBuilder
{
    internal interface IWidgetBody
    {
        Boolean IsCollapsed { get; set; }
        void Collapse();
        void Expand();
    }
    internal interface IWidgetTitle
    {
        event EventHandler Collapse;
        Boolean IsCollapsed { get; }
    }
}
