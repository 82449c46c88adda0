/*
 * Checks that ClearGridViews, in each of two ComponentActions classes found by reflection, leaves
 * one empty row above the grid's new-row placeholder.
 */
namespace ChequePrinter.Tests;

public class HelperTests
{
    [Fact]
    public void ClearingAGridThatTakesNewRowsLeavesOneBlankRowAboveTheNewRow()
    {
        foreach (var name in new[] { "ChequePrinter.Classes.ComponentActions", "ChequePrinter.Actions.ComponentActions" })
        {
            var helper = Activator.CreateInstance(typeof(ChequePrinter.UI.MainForm).Assembly.GetType(name)!)!;
            using var grid = new DataGridView();
            grid.Columns.Add("Particulars", "Particulars");
            grid.Rows.Add("rent");
            grid.Rows.Add("light");
            helper.GetType().GetMethod("ClearGridViews")!.Invoke(helper, [grid]);
            // Two rows remain: the blank one, plus the placeholder that a grid adds by default.
            Assert.Equal(2, grid.Rows.Count);
            Assert.Null(grid.Rows[0].Cells[0].Value);
            Assert.True(grid.Rows[1].IsNewRow);
        }
    }
}
