using System.Windows.Controls;
using System.Windows.Media;

namespace MatrixUpdate
{
    /// <summary>
    /// Colours a status light as the update window does: lit Lime, off Gray.
    /// </summary>
    class XCover
    {
        public enum LED_Status { led_default, led_green }

        public static void setLedStatus(LED_Status status, Border led)
        {
            led.Background = status == LED_Status.led_green ? Brushes.Lime : Brushes.Gray;
        }
    }
}
