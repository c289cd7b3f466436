using System.Collections.Generic;
using System.ComponentModel;

namespace LormeMex.Databinding
{
    /// <summary>
    /// A binding list that keeps, in OriginalList, the whole list while a filtered view is shown.
    /// </summary>
    public class SortableFilteringBindingList<T> : BindingList<T>
    {
        protected readonly List<T> OriginalList = new List<T>();
    }
}
