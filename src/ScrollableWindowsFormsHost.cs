/*
 * A WindowsFormsHost that clips its native window to the part lying inside the viewport of
 * registered ScrollViewers, so the hosted window does not show outside the scrolled area. Each
 * ScrollChanged event recomputes the visible rectangle relative to the host. When that rectangle
 * differs from the last one applied, it is set as the window region through gdi32 and user32.
 * Dispose detaches the scroll handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using System.Runtime.InteropServices;

namespace Maps.Plugins.Views
{
  public class ScrollableWindowsFormsHost : WindowsFormsHost
  {
    private List<ScrollViewer> _registeredScrollViewerList = null;

    private bool _disposed = false;

    [DllImport("gdi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
    internal static extern System.IntPtr CreateRectRgn(int left, int top, int right, int bottom); 

    [DllImport("User32.dll", SetLastError = true)]
    public static extern int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, bool bRedraw);

    /// <summary>
    /// Last region applied. The intersection always lies inside the host area, so computed values
    /// are never negative and the -1 start makes the first scroll event always set a region.
    /// </summary>
    private int _topLeftX = -1;
    private int _topLeftY = -1;
    private int _bottomRightX = -1;
    private int _bottomRightY = -1;

    public ScrollableWindowsFormsHost()
      : base()
    {
      return;
    }

    protected override void Dispose(bool bDisposing)
    {
      if (bDisposing)
      {
        try
        {
          // _disposed stops handlers from being detached twice; base.Dispose runs in finally even
          // if detaching throws.
          if ((!_disposed) && (_registeredScrollViewerList != null))
          {
            _registeredScrollViewerList.ForEach(s =>
              {
                s.ScrollChanged -= new ScrollChangedEventHandler(ScrollHandler);
              });
          }

          _disposed = true;
        }
        finally
        {
          base.Dispose(bDisposing);
        }
      }
      return;
    }

    public void RegisterScrollViewer(ScrollViewer scrollViewer)
    {
      if (scrollViewer == null)
      {
        throw new ArgumentNullException(nameof(scrollViewer));
      }

      if (_registeredScrollViewerList == null)
      {
        _registeredScrollViewerList = new List<ScrollViewer>(3/*max of 3 registered scrollviewers */);
      }

      scrollViewer.ScrollChanged += new ScrollChangedEventHandler(ScrollHandler);
      _registeredScrollViewerList.Add(scrollViewer);
      
      return;
    }

    public void UnregisterScrollViewer(ScrollViewer scrollViewer)
    {
      if (scrollViewer == null)
      {
        throw new ArgumentNullException(nameof(scrollViewer));
      }

      scrollViewer.ScrollChanged -= new ScrollChangedEventHandler(ScrollHandler);
      // The list is still null if nothing was registered; removing a handler that is not attached
      // has no effect.
      _registeredScrollViewerList?.Remove(scrollViewer);

      return;
    }

    private void ScrollHandler(object sender, ScrollChangedEventArgs ea)
    {
      // check that PresentationSource and RootVisual exist and scrollViewer is the descendant of RootVisual:
      // Once these checks passed we can use TransformToAncestor to calculate XAML-coordinates of visible part of scrollable area:

      PresentationSource presentationSource = PresentationSource.FromVisual(this);
      if (presentationSource == null)
      {
        return;
      }

      Visual rootVisual = presentationSource.RootVisual;
      if (rootVisual == null)
      {
        return;
      }

      ScrollViewer scrollViewer = (ScrollViewer)sender;
      if (!scrollViewer.IsDescendantOf(rootVisual))
      {
        return;
      }

      GeneralTransform transform = scrollViewer.TransformToAncestor(rootVisual);
      // Uses the viewport size rather than the full extent, so only what the ScrollViewer
      // currently shows counts.
      Rect scrollViewerArea = transform.TransformBounds(new Rect(0.0, 0.0, scrollViewer.ViewportWidth, scrollViewer.ViewportHeight));

      // transform XAML-coordinates to HWND-coordinates of PresentationSource-component (=WindowsFormsHost-control):
      transform = this.TransformToAncestor(rootVisual);
      // Both rectangles are now in root-visual coordinates, so they can be intersected directly.
      Rect hostArea = transform.TransformBounds(new Rect(this.Padding.Left, this.Padding.Top, this.RenderSize.Width, this.RenderSize.Height));

      // calculate region that has to be displayed:
      Rect displayArea = Rect.Intersect(scrollViewerArea, hostArea);
      int topLeftX = 0;
      int topLeftY = 0;
      int bottomRightX = 0;
      int bottomRightY = 0;
      // An empty intersection, meaning the host is scrolled fully out of view, leaves all four
      // values at 0 and collapses the region to nothing.
      if (displayArea != Rect.Empty)
      {
        // Offsets are taken from the host's top-left and truncated to int. Example: a viewport at
        // (0,0) of size 400x300 and a host at (100,250) of size 200x100 intersect at
        // (100,250)-(300,300), giving region 0,0,200,50, which hides the host's lower half.
        topLeftX = (int)(displayArea.TopLeft.X - hostArea.TopLeft.X);
        topLeftY = (int)(displayArea.TopLeft.Y - hostArea.TopLeft.Y);
        bottomRightX = (int)(displayArea.BottomRight.X - hostArea.TopLeft.X);
        bottomRightY = (int)(displayArea.BottomRight.Y - hostArea.TopLeft.Y);
      }

      if ((_topLeftX != topLeftX) ||
          (_topLeftY != topLeftY) ||
          (_bottomRightX != bottomRightX) ||
          (_bottomRightY != bottomRightY))
      {
        // set the clip of host's HWND if some coordinates has been changed:
        _topLeftX = topLeftX;
        _topLeftY = topLeftY;
        _bottomRightX = bottomRightX;
        _bottomRightY = bottomRightY;

        // Passing true to SetWindowRgn redraws the window at once. The call only runs when a
        // coordinate changed, so scrolling that keeps the host fully visible creates no new
        // regions.
        IntPtr ptr = CreateRectRgn(_topLeftX, _topLeftY, _bottomRightX, _bottomRightY);
        SetWindowRgn(this.Handle, ptr, true);
      }

      return;
    }
  }
}
