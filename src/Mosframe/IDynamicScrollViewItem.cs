/*
 * Lets item components be refreshed for an integer index.
 */
using UnityEngine;

namespace Mosframe
{
    public interface IDynamicScrollViewItem
    {
        void onUpdateItem(int index);
    }
}
