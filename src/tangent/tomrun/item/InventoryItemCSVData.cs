/*
 * Derives from CSV2ClassBase and exposes id and cnt integers with private setters.
 */
using UnityEngine;

namespace tangent.tomrun.item
{
    public class InventoryItemCSVData : CSV2ClassBase
    {
        public InventoryItemCSVData()
        {
        }

        public int id { get; private set; }
        public int cnt { get; private set; }
    }
}
