using System.Windows;

namespace Overload2020
{
    public partial class App : Application
    {
    }
}
