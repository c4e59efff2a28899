/*
 * Lays out a board of equal star-sized cells inside a WPF Grid and finds a cell again by its
 * coordinates. SetupBasicBoard empties the grid and adds boardX columns and boardY rows. It then
 * places one child Grid per cell, named Field_x_y and tagged with a Move holding its coordinates.
 * GetUiField depends on that naming to look a cell up.
 */
using Overload2020.Model;
using System.Windows;
using System.Windows.Controls;

namespace Overload2020.Helpers
{
    internal class WpfHelper
    {
        public static void SetupBasicBoard(Grid grid, int boardX, int boardY)
        {
            // Clearing first lets the board be rebuilt with a different size on the same grid.
            grid.RowDefinitions.Clear();
            grid.ColumnDefinitions.Clear();
            grid.Children.Clear();

            for (int w = 0; w < boardX; w++)
            {
                ColumnDefinition column = new ColumnDefinition();
                column.Width = new GridLength(1.0, GridUnitType.Star);
                grid.ColumnDefinitions.Add(column);
            }

            for (int h = 0; h < boardY; h++)
            {
                RowDefinition row = new RowDefinition();
                row.Height = new GridLength(1.0, GridUnitType.Star);
                grid.RowDefinitions.Add(row);
            }

            for (int w = 0; w < boardX; w++)
            {
                for (int h = 0; h < boardY; h++)
                {
                    Grid area = new Grid();
                    // Column comes first, then row: column 2, row 5 gives Field_2_5, the same
                    // string GetUiField builds.
                    area.Name = string.Format("Field_{0}_{1}", w, h);
                    // The Tag lets handlers read a cell's coordinates without parsing its name.
                    area.Tag = new Move()
                    {
                        X = w,
                        Y = h
                    };
                    Grid.SetRow(area, h);
                    Grid.SetColumn(area, w);
                    grid.Children.Add(area);
                }
            }
        }

        public static Grid GetUiField(Grid mainGrid, int x, int y)
        {
            // FindLogicalNode searches mainGrid's logical tree by Name. An unknown cell returns
            // null, which the cast passes through.
            return (Grid)LogicalTreeHelper.FindLogicalNode(mainGrid, string.Format("Field_{0}_{1}", x, y));
        }
    }
}
