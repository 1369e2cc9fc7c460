/*
 * Clips an Android box view to a rounded rectangle whose corner radius comes from the Forms
 * CircleView element. OnElementChanged converts that radius from density-independent units to
 * device pixels. OnSizeChanged then rebuilds the clip path from the view's size and the stored
 * radius. Draw clips the canvas to that path before the base box paints, so the box only shows
 * inside the rounded outline.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Abundance.Views;

namespace Abundance.Droid.Renderers
{
    public class CircleViewRenderer : BoxRenderer
    {

        private float _cornerRadius;
        private RectF _bounds;
        private Path _path;       

		public CircleViewRenderer(Context context) : base(context)
		{
		}

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.BoxView> e)
        {
            base.OnElementChanged(e);
            if(Element == null)
            {
                return;
            }

            var circle = (CircleView)base.Element;
            // ApplyDimension with Dip scales by display density: a CornerRadius of 10 on a
            // density-2 screen gives 20 pixels.
            _cornerRadius = TypedValue.ApplyDimension(ComplexUnitType.Dip, (float)circle.CornerRadius, Context.Resources.DisplayMetrics);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            if(w != oldw || h != oldh)
            {
                _bounds = new RectF(0, 0, w, h);
            }

            _path = new Path();
            _path.Reset();
            _path.AddRoundRect(_bounds, _cornerRadius, _cornerRadius, Path.Direction.Cw);
            _path.Close();
        }
                
        public override void Draw(Canvas canvas)
        {
            // Save and Restore keep the clip from leaking into later drawing on the same canvas.
            canvas.Save();
            canvas.ClipPath(_path);
            base.Draw(canvas);
            canvas.Restore();
        }
    }
}
