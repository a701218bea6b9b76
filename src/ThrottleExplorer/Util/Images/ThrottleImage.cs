using System;

namespace ThrottleExplorer.Util.Images
{
    /// <summary>
    /// An image that draws itself onto a device context or a GraphicsWrapper.
    /// </summary>
    public interface ThrottleImage : IDisposable
    {
        void Draw(IntPtr hdc, int X, int Y);
        void Draw(IntPtr hdc, int X, int Y, int Width, int Height);
        void Draw(GraphicsWrapper g, int X, int Y, int Width, int Height);
        uint Width { get; }
        uint Height { get; }
        ThrottleImage Clone();
    }
}
