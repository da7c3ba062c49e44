/*
 * Shows whether the active network adapter uses the service's DNS servers and switches it on or
 * off. When the window loads it asks Api for the blocked-host total and a banner. ShowStatus then
 * gets the active adapter and its configuration from DnsManage, compares the adapter's DNS list
 * with ServiceDnsServers and sets the status text and button. A click writes the service list, or
 * null, through that configuration and calls ShowStatus again. A hook on the window's messages
 * brings it to the front when WM_SHOWME arrives.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace ObroVia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        // The service's DNS servers, primary first. Placeholders from the documentation ranges.
        private List<string> ServiceDnsServers = new List<string> { "198.51.100.53", "203.0.113.53" };

        private Api api = new Api();
        private DnsManage dnsManage = new DnsManage();

        /// <summary>
        /// Only ShowStatus sets this. It is null when there is no active connection, and then the
        /// button is disabled, so the click handler never reaches .Value on null.
        /// </summary>
        private (NetworkInterface, ManagementObject)? ActiveDetails;
        /// <summary>
        /// True only when the adapter's list equals ServiceDnsServers item by item in the same
        /// order.
        /// </summary>
        private bool ProtectionOn;
        /// <summary>
        /// Stays null until the banner call succeeds, and the image becomes visible only at that
        /// point.
        /// </summary>
        private string BannerLink;

        public MainWindow()
        {
            InitializeComponent();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The window handle exists only from OnSourceInitialized on, so the hook cannot be
            // added in the constructor.
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(WndProc);
        }

        // A second copy of the app broadcasts WM_SHOWME before it quits; this copy comes to the front.
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == NativeMethods.WM_SHOWME)
            {
                if (WindowState == WindowState.Minimized)
                {
                    WindowState = WindowState.Normal;
                }
                Activate();
            }
            // Returns zero and leaves handled false, so every message still goes on to normal
            // processing.
            return IntPtr.Zero;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Api calls back on this window's thread, so the controls are set directly.
            api.GetTotalBlacklistHosts((success, total) =>
            {
                if (success)
                {
                    // "N0" adds group separators and drops decimals, e.g. 1234567 becomes
                    // "1,234,567" under an en-US culture.
                    TotalText.Text = total.ToString("N0") + " hosts blocked";
                    TotalText.Visibility = Visibility.Visible;
                }
            });

            api.GetBottomBanner((success, banner) =>
            {
                if (success)
                {
                    BannerLink = banner.Link;
                    BannerImage.Source = new BitmapImage(new Uri(banner.Image));
                    BannerImage.Visibility = Visibility.Visible;
                }
            });

            ShowStatus();
        }

        private void ShowStatus()
        {
            ActiveDetails = dnsManage.GetActiveDetails();

            if (ActiveDetails == null)
            {
                StatusText.Text = "No active network connection";
                ToggleButton.IsEnabled = false;
                return;
            }

            ProtectionOn = dnsManage.GetDns(ActiveDetails.Value.Item1).SequenceEqual(ServiceDnsServers);
            StatusText.Text = ProtectionOn ? "Protection is on" : "Protection is off";
            ToggleButton.Content = ProtectionOn ? "Turn off" : "Turn on";
            ToggleButton.IsEnabled = true;
        }

        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // Off clears the static servers, so the adapter goes back to automatic ones.
            dnsManage.SetDns(ProtectionOn ? null : ServiceDnsServers, ActiveDetails.Value.Item2);
            // The adapter is read again, so the text shows what it now reports and not the state
            // that was requested.
            ShowStatus();
        }

        private void BannerImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(BannerLink);
        }
    }
}
