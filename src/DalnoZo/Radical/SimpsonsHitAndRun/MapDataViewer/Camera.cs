using System;
using SharpDX;
using SharpDX.Direct3D9;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
	/// <summary>
	/// A view of the world: its transforms and how the screen maps to the world.
	/// </summary>
	public abstract class Camera
	{
		/// <summary>The size of the viewport in pixels.</summary>
		public System.Drawing.Size Size;

		/// <summary>
		/// These start as identity and hold the camera only after a subclass's UpdateSize has run.
		/// </summary>
		public Matrix View { get; protected set; } = Matrix.Identity;
		public Matrix Projection { get; protected set; } = Matrix.Identity;
		public Matrix WorldViewProjection { get; protected set; } = Matrix.Identity;
		public BoundingFrustum Frustum { get; protected set; } = new BoundingFrustum(Matrix.Identity);

		/// <summary>Screen pixels per world unit.</summary>
		public abstract float WorldScale { get; }

		/// <summary>
		/// Recomputes View, Projection, WorldViewProjection and Frustum from the camera state; call
		/// it after Size or any other state changes.
		/// </summary>
		public abstract void UpdateSize();
		public abstract void Reset(World World);
		public abstract Vector3 ScreenToWorld(System.Drawing.Point Point);
		public abstract void Pan(System.Drawing.Size Delta);
		public abstract void Zoom(float Steps, System.Drawing.Point FromCentre);
		public abstract void Rotate(float Angle, System.Drawing.Point FromCentre);

		/// <summary>Applies the transforms to the device.</summary>
		public void Set()
		{
			// World is always identity; only View and Projection carry the camera.
			Program.Renderer.Device.SetTransform(TransformState.World, Matrix.Identity);
			Program.Renderer.Device.SetTransform(TransformState.View, View);
			Program.Renderer.Device.SetTransform(TransformState.Projection, Projection);
		}
	}

	/// <summary>
	/// An orthographic view looking down on the X/Z plane: +X to the right and +Z up when not rotated.
	/// </summary>
	public class TopCamera : Camera
	{
		Vector2 Centre;
		float Angle;
		float Scale = 1;
		float Top = 1000, Bottom = -1000;

		public override float WorldScale => Scale;

		/// <summary>The world X/Z offset of a pixel offset from the centre of the viewport.</summary>
		Vector2 GetOffset(System.Drawing.Point FromCentre, float Scale, float Angle)
		{
			// Screen Y grows downwards, so it is negated to make +Z point up. At Angle 0 and Scale
			// 2, a pixel offset of (10, 4) gives a world offset of (5, -2).
			float Cos = (float)Math.Cos(Angle), Sin = (float)Math.Sin(Angle);
			return new Vector2(Cos * FromCentre.X + Sin * FromCentre.Y, Sin * FromCentre.X - Cos * FromCentre.Y) / Scale;
		}

		public override void UpdateSize()
		{
			float Sin = (float)Math.Sin(Angle), Cos = (float)Math.Cos(Angle);
			// Looks straight down from Top to Bottom. The up vector (-Sin, 0, Cos) is +Z at Angle
			// 0, which matches GetOffset.
			View = Matrix.LookAtLH(new Vector3(Centre.X, Top, Centre.Y), new Vector3(Centre.X, Bottom, Centre.Y), new Vector3(-Sin, 0, Cos));
			// Width and height are at least one pixel, so a minimised or unsized viewport still
			// gives a valid matrix. The depth range covers Top to Bottom exactly.
			Projection = Matrix.OrthoLH(Math.Max(Size.Width, 1) / Scale, Math.Max(Size.Height, 1) / Scale, 0, Top - Bottom);
			WorldViewProjection = View * Projection;
			Frustum = new BoundingFrustum(WorldViewProjection);
		}

		/// <summary>Fits the loaded world in the viewport.</summary>
		public override void Reset(World World)
		{
			// The tree's box is preferred. Without a tree, the boxes of all loaded entities are
			// merged, and entities with no box are skipped.
			BoundingBox? Bounds = World?.TreeEntity2?.BoundingBox;

			if (Bounds == null && World != null)
				foreach (World.Entity Entity in World.LoadedEntities)
				{
					BoundingBox? Box = Entity.GetBoundingBox();
					if (Box != null)
						Bounds = Bounds == null ? Box : BoundingBox.Merge(Bounds.Value, Box.Value);
				}

			// These defaults stay when no bounds are found, including when World is null.
			Centre = Vector2.Zero;
			Angle = 0;
			Scale = 1;
			Top = 1000;
			Bottom = -1000;

			if (Bounds != null)
			{
				Vector3 Extent = Bounds.Value.Maximum - Bounds.Value.Minimum;
				Centre = new Vector2(Bounds.Value.Minimum.X + Extent.X / 2, Bounds.Value.Minimum.Z + Extent.Z / 2);
				// The larger extent is fitted. A 400-pixel width over 800 units of X and a
				// 300-pixel height over 200 units of Z give min(0.5, 1.5) = 0.5. An axis with zero
				// extent is left out, and a point-sized world keeps Scale 1.
				if (Extent.X > 0 || Extent.Z > 0)
					Scale = Math.Min(Extent.X > 0 ? Size.Width / Extent.X : float.MaxValue, Extent.Z > 0 ? Size.Height / Extent.Z : float.MaxValue);
				// A zero-sized viewport would give Scale 0, which GetOffset and the projection
				// divide by.
				if (Scale <= 0)
					Scale = 1;
				// A margin of 1000 units above and below keeps the whole Y range between the near
				// and far planes.
				Top = Bounds.Value.Maximum.Y + 1000;
				Bottom = Bounds.Value.Minimum.Y - 1000;
			}

			UpdateSize();
		}

		public override Vector3 ScreenToWorld(System.Drawing.Point Point)
		{
			// Half sizes use integer division, so with an odd width the centre rounds down. The
			// result always lies on the Y = 0 plane.
			Vector2 Position = Centre + GetOffset(new System.Drawing.Point(Point.X - Size.Width / 2, Point.Y - Size.Height / 2), Scale, Angle);
			return new Vector3(Position.X, 0, Position.Y);
		}

		/// <summary>Moves the world with the cursor.</summary>
		public override void Pan(System.Drawing.Size Delta)
		{
			// Subtracting moves the centre against the drag, so the world follows the cursor.
			Centre -= GetOffset(new System.Drawing.Point(Delta), Scale, Angle);
			UpdateSize();
		}

		/// <summary>Zooms in by 1.25 a step, keeping the world point under the cursor still.</summary>
		public override void Zoom(float Steps, System.Drawing.Point FromCentre)
		{
			// Each step multiplies the scale by 1.25, and the result stays within 1e-4 to 1e4.
			float NewScale = MathUtil.Clamp(Scale * (float)Math.Pow(1.25, Steps), 1e-4f, 1e4f);
			// Shifting the centre by the change in offset keeps the point under the cursor fixed.
			// 100 pixels right of centre, zooming from Scale 1 to 2 moves the centre 100 - 50 = 50
			// units right.
			Centre += GetOffset(FromCentre, Scale, Angle) - GetOffset(FromCentre, NewScale, Angle);
			Scale = NewScale;
			UpdateSize();
		}

		/// <summary>Turns the view about the vertical axis through the world point under the cursor.</summary>
		public override void Rotate(float Angle, System.Drawing.Point FromCentre)
		{
			// This works like Zoom, comparing the cursor offset under the old angle and the new
			// one. It must run before Angle changes.
			Centre += GetOffset(FromCentre, Scale, this.Angle) - GetOffset(FromCentre, Scale, this.Angle + Angle);
			this.Angle += Angle;
			UpdateSize();
		}
	}
}
