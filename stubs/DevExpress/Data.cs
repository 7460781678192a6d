// Stand-in for DevExpress (not available here): DevExpress.Data (filter criteria, masks,
// selection events), DevExpress.Mvvm.Native and DevExpress.Office. It only covers the members
// LapMonitor calls.
using System.Drawing;

namespace DevExpress.Data
{
    public enum UnboundColumnType
    {
        Bound,
        Integer,
        Decimal,
        DateTime,
        String,
        Boolean,
        Object
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(System.ComponentModel.CollectionChangeAction action, int controllerRow)
        {
            Action = action;
            ControllerRow = controllerRow;
        }

        public System.ComponentModel.CollectionChangeAction Action { get; }
        public int ControllerRow { get; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace DevExpress.Data.Extensions
{
    internal static class ExtensionsPlaceholder
    {
    }
}

namespace DevExpress.Data.Filtering
{
    public enum FunctionOperatorType
    {
        None,
        Contains,
        StartsWith,
        EndsWith
    }

    public abstract class CriteriaOperator
    {
        public static CriteriaOperator Or(IEnumerable<CriteriaOperator> operands)
        {
            return new GroupOperator(operands);
        }
    }

    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }
    }

    public class OperandValue : CriteriaOperator
    {
        public OperandValue(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    public class FunctionOperator : CriteriaOperator
    {
        public FunctionOperator(FunctionOperatorType operatorType, params CriteriaOperator[] operands)
        {
            OperatorType = operatorType;
            Operands = new List<CriteriaOperator>(operands);
        }

        public FunctionOperatorType OperatorType { get; }
        public List<CriteriaOperator> Operands { get; }
    }

    public class GroupOperator : CriteriaOperator
    {
        public GroupOperator(IEnumerable<CriteriaOperator> operands)
        {
            Operands = new List<CriteriaOperator>(operands);
        }

        public List<CriteriaOperator> Operands { get; }
    }
}

namespace DevExpress.Data.Mask
{
    public abstract class MaskManager
    {
    }

    public class NumericMaskManager : MaskManager
    {
        public enum ValueAfterDelete
        {
            None,
            ZeroThenNull,
            Null
        }
    }

    public class SimpleMaskManager : MaskManager
    {
    }
}

namespace DevExpress.Data.Mask.Internal
{
    internal static class MaskInternalPlaceholder
    {
    }
}

namespace DevExpress.Utils.Filtering.Internal
{
    public interface ICollectionValueViewModel<T>
    {
        IEnumerable<T> Values { get; }
    }
}

namespace DevExpress.Mvvm.Native
{
    public static class LinqExtensions
    {
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            int index = 0;
            foreach (T item in source)
            {
                if (predicate(item))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }
    }
}

namespace DevExpress.Office.Utils
{
    /// <summary>Document units are 1/300 inch.</summary>
    public static class Units
    {
        public static Point PixelsToDocuments(Point point, float dpiX, float dpiY)
        {
            return new Point((int)Math.Round(point.X * 300F / dpiX), (int)Math.Round(point.Y * 300F / dpiY));
        }

        internal static Point DocumentsToPixels(Point point, float dpiX, float dpiY)
        {
            return new Point((int)Math.Round(point.X * dpiX / 300F), (int)Math.Round(point.Y * dpiY / 300F));
        }
    }
}

namespace DevExpress.Office.Commands.Internal
{
    internal static class CommandsInternalPlaceholder
    {
    }
}
