/*
 * A plain list of GraphDataItem rows, with no members of its own.
 */
using System.Collections.Generic;

namespace LapMonitor.ObjectData;


    public class GraphData : List<GraphDataItem>
    {
    }
