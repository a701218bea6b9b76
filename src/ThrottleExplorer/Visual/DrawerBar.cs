using System;
using System.Windows.Forms;

using ThrottleExplorer.Util;
using ThrottleExplorer.Util.Images;

namespace ThrottleExplorer.Visual {
	/// <summary>
	/// Lays out drawers in one row: Left ones packed from x = 0 rightward, Right ones packed from
	/// the parent's right edge leftward.
	/// </summary>
	class DrawerBar : Item {

		public ThrottleImage back;

		public System.Collections.Generic.List<Drawer> Left = new System.Collections.Generic.List<Drawer>();
		public System.Collections.Generic.List<Drawer> Right = new System.Collections.Generic.List<Drawer>();

		public bool NeedLocation = true;

		private int top = 0;
		public int Top {
			get { return top; }
			// Any change of Top forces a full relayout on the next paint.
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

			Drawer l;

			foreach ( Drawer l0 in Left ) {
				l = l0;

				l.Parent = this.Parent;
				l.Top = top;
				l.Left = i;

				l.SetSize ( g );

				i += l.Width;

				height = Math.Max ( height, l.Height );
			}

			// Right drawers are placed in list order from the right edge, so Right[0] ends up
			// rightmost.
			i = Parent.Width;

			foreach ( Drawer r in Right ) {
				l = r;

				l.Parent = this.Parent;
				l.Top = top;

				l.SetSize ( g );

				i -= l.Width;
				l.Left = i;

				height = Math.Max ( height, l.Height );
			}

			// Second pass stretches every drawer to the tallest one, which is only known after
			// both sides are measured.
			foreach ( Drawer l0 in Left ) {
				l = l0;

				l.Height = Math.Max ( height, l.Height );
			}

			foreach ( Drawer r in Right ) {
				l = r;

				l.Height = Math.Max ( height, l.Height );
			}

			// With no right drawers the last left drawer fills the rest of the width, e.g. parent
			// 800 wide, last Left at 600 gets Width 200.
			if ( Right.Count == 0 && Left.Count > 0 ) {
				Left [ Left.Count - 1 ].Width = Parent.Width - Left [ Left.Count - 1 ].Left;
			}
		}

		public override void OnPaint ( GraphicsWrapper g ) {
			if ( NeedLocation ) SetControlSize ( g );

			// The background sits at the parent's bottom whenever the bar is not at Top 0.
			if ( back != null ) back.Draw ( g.GetHdc (), 0, Top == 0 ? 0 : Parent.Height - ( int ) back.Height );

			Drawer l;

			foreach ( Drawer d0 in Left ) {
				l = d0;

				l.Paint ( g );
			}

			foreach ( Drawer r in Right ) {
				l = r;

				l.Paint ( g );
			}
		}

		public override void OnMouseMove ( MouseEventArgs e ) {
			base.OnMouseMove ( e );
		}

		public override void OnMouseDown ( MouseEventArgs e ) {
			bool update = false;

			Drawer a;

			foreach ( Drawer l in Left ) {
				a = l;

				// A locked drawer receives the press even when the pointer is outside it; bounds
				// are exclusive on all edges.
				if ( ( e.Y > a.Top && e.Y < a.Top + a.Height ) && ( e.X > a.Left && e.X < a.Left + a.Width ) || a.Locked ) {
					a.OnMouseDown ( e );
					update = true;
				}
			}

			foreach ( Drawer r in Right ) {
				a = r;

				if ( ( e.Y > a.Top && e.Y < a.Top + a.Height ) && ( e.X > a.Left && e.X < a.Left + a.Width ) || a.Locked ) {
					a.OnMouseDown ( e );
					update = true;
				}
			}

			if ( update ) Parent.Refresh ();
		}

		public override void OnMouseUp ( MouseEventArgs e ) {
			bool update = false;

			Drawer a;

			foreach ( Drawer l in Left ) {
				a = l;

				// Same rule as presses, so a locked drawer also sees the matching release.
				if ( ( e.Y > a.Top && e.Y < a.Top + a.Height ) && ( e.X > a.Left && e.X < a.Left + a.Width ) || a.Locked ) {
					a.OnMouseUp ( e );
					update = true;
				}
			}

			foreach ( Drawer r in Right ) {
				a = r;

				if ( ( e.Y > a.Top && e.Y < a.Top + a.Height ) && ( e.X > a.Left && e.X < a.Left + a.Width ) || a.Locked ) {
					a.OnMouseUp ( e );
					update = true;
				}
			}

			if ( update ) Parent.Refresh ();
		}

	}
}
