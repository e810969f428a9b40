/*
 * Holds a workbook's package, its shared strings, its own data source and a stack of data sources,
 * each set by a private Assign overload. GetCurrentSource picks the source that callers should
 * read at the moment.
 */
using System.Collections.Generic;
using System.IO.Packaging;
using CaldeMex.Xlsx.Data;
using CaldeMex.Xlsx.LowLayer;

internal sealed partial class WorkbookContext
{
    private void Assign(DocumentDataSource dataSource)
    {
        _dataSource = dataSource;
    }

    private void Assign(SharedStringManager sharedStrings)
    {
        _sharedStrings = sharedStrings;
    }

    private void Assign(Package package)
    {
        _package = package;
    }

    private void Assign(Stack<DocumentDataSource> sourceStack)
    {
        _sourceStack = sourceStack;
    }

    public SharedStringManager GetSharedStrings()
    {
        return _sharedStrings;
    }

    /// <summary>
    /// The top of the source stack, else the workbook's data source.
    /// </summary>
    public DocumentDataSource GetCurrentSource()
    {
        // Peek leaves the stack unchanged. When nothing is pushed, so Count is 0, the workbook's
        // own data source answers instead.
        return _sourceStack.Count > 0 ? _sourceStack.Peek() : _dataSource;
    }
}
