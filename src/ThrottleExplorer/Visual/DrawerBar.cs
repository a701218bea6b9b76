/*
 * Lays out a horizontal bar of drawers inside the parent layer, paints them, and passes mouse
 * presses to them. Left drawers are packed rightward from x 0 and right drawers leftward from the
 * parent's right edge, then every drawer is stretched to the tallest one's height. Layout is
 * redone at the next paint whenever NeedLocation is set, as setting Top does.
 */
using System;
using System.Windows.Forms;

using ThrottleExplorer.Util;
using ThrottleExplorer.Util.Images;

namespace ThrottleExplorer.Visual {
	class DrawerBar : Item {

		public ThrottleImage back;

		public System.Collections.Generic.List<Drawer> Left = new System.Collections.Generic.List<Drawer>();
		public System.Collections.Generic.List<Drawer> Right = new System.Collections.Generic.List<Drawer>();

		public bool NeedLocation = true;

		private int top = 0;
		public int Top {
			get { return top; }
			set {
				top = value;
				NeedLocation = true;
			}
		}

		private int height = 0;
		public int Height {
			get { return height; }
		}

		public DrawerBar ( Layer Parent ) {

			this.Parent = Parent;
		}

		public void SetControlSize ( GraphicsWrapper g ) {
			int i = 0;

			NeedLocation = false;
			height = 0;

			foreach ( Drawer l in Left ) {
				l.Parent = this.Parent;
				l.Top = top;
				l.Left = i;

				l.SetSize ( g );

				i += l.Width;

				height = Math.Max ( height, l.Height );
			}

			// Right drawers are placed in list order from the right edge: with parent width 480
			// and widths 100 then 60, they land at 380 and 320.
			i = Parent.Width;

			foreach ( Drawer r in Right ) {
				r.Parent = this.Parent;
				r.Top = top;

				r.SetSize ( g );

				i -= r.Width;
				r.Left = i;

				height = Math.Max ( height, r.Height );
			}

			// This second pass is needed because the bar height is only known once every drawer
			// has been sized.
			foreach ( Drawer l in Left ) {
				l.Height = Math.Max ( height, l.Height );
			}

			foreach ( Drawer r in Right ) {
				r.Height = Math.Max ( height, r.Height );
			}

			// With no right drawers, the last left drawer is widened to reach the parent's right
			// edge.
			if ( Right.Count == 0 && Left.Count > 0 ) {
				Left [ Left.Count - 1 ].Width = Parent.Width - Left [ Left.Count - 1 ].Left;
			}
		}

		public override void OnPaint ( GraphicsWrapper g ) {
			if ( NeedLocation ) SetControlSize ( g );

			// A bar with Top 0 draws its background at the top; any other bar aligns it to the
			// parent's bottom edge.
			if ( back != null ) back.Draw ( g.GetHdc (), 0, Top == 0 ? 0 : Parent.Height - ( int ) back.Height );

			foreach ( Drawer l in Left ) {
				l.Paint ( g );
			}

			foreach ( Drawer r in Right ) {
				r.Paint ( g );
			}
		}

		public override void OnMouseMove ( MouseEventArgs e ) {
			base.OnMouseMove ( e );
		}

		public override void OnMouseDown ( MouseEventArgs e ) {
			bool update = false;

			foreach ( Drawer l in Left ) {
				// A Locked drawer gets the event wherever the press lands, since && binds tighter
				// than ||.
				if ( ( e.Y > l.Top && e.Y < l.Top + l.Height ) && ( e.X > l.Left && e.X < l.Left + l.Width ) || l.Locked ) {
					l.OnMouseDown ( e );
					update = true;
				}
			}

			foreach ( Drawer r in Right ) {
				if ( ( e.Y > r.Top && e.Y < r.Top + r.Height ) && ( e.X > r.Left && e.X < r.Left + r.Width ) || r.Locked ) {
					r.OnMouseDown ( e );
					update = true;
				}
			}

			// The parent is refreshed only if some drawer took the event.
			if ( update ) Parent.Refresh ();
		}

		public override void OnMouseUp ( MouseEventArgs e ) {
			bool update = false;

			foreach ( Drawer l in Left ) {
				if ( ( e.Y > l.Top && e.Y < l.Top + l.Height ) && ( e.X > l.Left && e.X < l.Left + l.Width ) || l.Locked ) {
					l.OnMouseUp ( e );
					update = true;
				}
			}

			foreach ( Drawer r in Right ) {
				if ( ( e.Y > r.Top && e.Y < r.Top + r.Height ) && ( e.X > r.Left && e.X < r.Left + r.Width ) || r.Locked ) {
					r.OnMouseUp ( e );
					update = true;
				}
			}

			if ( update ) Parent.Refresh ();
		}

	}
}
