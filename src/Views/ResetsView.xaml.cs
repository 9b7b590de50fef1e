/*
 * Shrinks the window to fit the screen's work area and centers it there. Dragging the header moves
 * the window, and the exit button closes it.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for ResetsView.xaml
    /// </summary>
    public partial class ResetsView : Window
    {
        private const int TOLERANCE = 20;

        public ResetsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The size is clamped before CenterLocation runs, so centering uses the clamped size. For
        /// a work area 1366 wide and a Width of 1400, Width becomes 1346 and Left becomes (1366 -
        /// 1346) / 2 = 10.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            if (SystemParameters.WorkArea.Width <= this.Width)
            {
                this.Width = SystemParameters.WorkArea.Width - TOLERANCE;
            }

            if (SystemParameters.WorkArea.Height <= this.Height)
            {
                this.Height = SystemParameters.WorkArea.Height - TOLERANCE;
            }

            this.CenterLocation();

            base.OnInitialized(e);
        }

        void CenterLocation()
        {
            this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
            this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
        }

        void Header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
