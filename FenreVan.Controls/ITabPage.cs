/*
 * Gives each tab page a Guid identity that callers can read and reassign.
 */
using System;

namespace FenreVan.Controls
{
    public interface ITabPage
    {
        Guid ID { get; set; }        
    }
}
