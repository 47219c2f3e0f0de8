/*
 * Describes a node in the catalog tree with a name, an expandable state, children, a settable
 * parent and an optional catalog, each link paired with a Has flag.
 */
using System.Collections.Generic;

namespace ModelService.Component.Catalog
{
	/// <summary>
	/// カタログウィンドウのツリービューのインターフェース
    /// </summary>
	public interface ICatalogNode
	{
        string NodeName {get;}
		
        bool IsExpanded { get; set; }
		
        IEnumerable<ICatalogNode> Children { get; }
		
        bool HasChildren { get; }
        
        ICatalogNode Parent { get; set; }
        
        bool HasParent { get; }
                
        ICatalog Catalog { get; }
        
        bool HasCatalog { get; }
    }
}
