/*
 * Bundles a data source, a shared string manager, an open package and a new empty stack of data
 * sources, each passed to an Assign overload chosen by its type. The name and the nested flag keep
 * their default values.
 */
using System.Collections.Generic;
using System.IO.Packaging;
using CaldeMex.Xlsx.Data;
using CaldeMex.Xlsx.LowLayer;

internal sealed partial class WorkbookContext
{
    private string _name;
    private Package _package;
    private DocumentDataSource _dataSource;
    private SharedStringManager _sharedStrings;
    private Stack<DocumentDataSource> _sourceStack;
    private bool _isNested;

    public WorkbookContext(DocumentDataSource dataSource, SharedStringManager sharedStrings, Package package)
    {
        Assign(dataSource);
        Assign(sharedStrings);
        Assign(package);
        Assign(new Stack<DocumentDataSource>());
    }
}
