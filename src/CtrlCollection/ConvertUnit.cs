using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace CtrlCollection
{
    class ConvertUnit
    {
        private static float[] m_Proportions;

        #region Class Constructor

        // Generate the proportional table for all the units
        static ConvertUnit()
        {
            System.Drawing.Bitmap image = new Bitmap(1, 1);
            Graphics g = Graphics.FromImage(image);

            // Convert our test point to page units.
            PointF[] test = { new PointF(1.0f, 1.0f) };
            GraphicsContainer containerState = g.BeginContainer(
                new Rectangle(0, 0, 1, 1),      // Destination rectangle
                new Rectangle(0, 0, 1, 1),      // Source rectangle
                GraphicsUnit.Pixel);            // Unit of source rectangle

            g.PageUnit = GraphicsUnit.Inch;
            // Maps one device pixel into inch page units, so at 96 dpi the X value becomes 1/96 ≈
            // 0.0104.
            g.TransformPoints(CoordinateSpace.Device, CoordinateSpace.Page, test);
            g.EndContainer(containerState);
            float PixelMilLimeter = test[0].X;

            // The position of each entry is the unit code passed to the conversion methods, so the
            // order must not change; index 0 leaves values unchanged.
            m_Proportions = new float[] {	1.0f,
												PixelMilLimeter / 72,       //Point
												PixelMilLimeter / 72 * 12,  //Pica
												PixelMilLimeter,        //Pixel
												PixelMilLimeter/25.4f,  //Inch
												PixelMilLimeter/2.54f,  //Centimeter
												PixelMilLimeter/75,     //Display unit, measure in 75 dpi
												PixelMilLimeter/300 };  //Document unit, measure in 300 dpi
        }
        #endregion

        /// <summary>
        /// Convert a value from selected unit to pixel
        /// </summary>
        public static float ConvertToPixels(double value, int from)
        {
            // Any from outside 0–7 throws IndexOutOfRangeException.
            return (float)(value * m_Proportions[from]);
        }

        /// <summary>
        /// Convert a value from pixels to the selected unit
        /// </summary>
        public static float ConvertFromPixel(double value, int to)
        {
            // Any to outside 0–7 throws IndexOutOfRangeException.
            return (float)(value / m_Proportions[to]);
        }
    } // ConvertUnit
} // namespace CtrlCollection
