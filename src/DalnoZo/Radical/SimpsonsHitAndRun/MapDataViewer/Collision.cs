/*
 * Finds the extent of a collision object by reducing each of its volumes to a few outer points and
 * taking the box around them. FromChunk walks the chunk's children, descending into nested volume
 * chunks, while AddVolumes and AddSphere fill one shared Points list that GetBoundingBox reads.
 */
using System.Collections.Generic;
using SharpDX;
using static DalnoZo.Radical.Pure3D;
using static DalnoZo.Radical.Pure3D.Chunk;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
	public static class Collision
	{
		/// <summary>
		/// A collision object: the volumes (spheres, cylinders and oriented boxes) under a CollisionObject chunk.
		/// </summary>
		public class Object
		{
			/// <summary>The outermost points of the volumes.</summary>
			readonly List<Vector3> Points = new List<Vector3>();

			public static Object FromChunk(Chunk<CollisionObjectData> Chunk)
			{
				Object Object = new Object();
				// A null chunk gives an object with no points, whose bounding box is then empty.
				if (Chunk != null)
					Object.AddVolumes(Chunk);
				return Object;
			}

			void AddVolumes(Pure3D.Chunk Chunk)
			{
				foreach (Pure3D.Chunk Child in Chunk.Children)
				{
					List<Vector3> Vectors = new List<Vector3>();
					// The shapes below read vector 0 as the centre and the later vectors as axes;
					// a shape with too few vectors adds nothing.
					foreach (Pure3D.Chunk Vector in Pure3D.Utility.FindChunks(Child, Types.CollisionVector))
						Vectors.Add(((CollisionVectorData)Vector.Data2).Vector);

					if (Child.Data2 is CollisionVolumeData)
						AddVolumes(Child);
					else if (Child.Data2 is CollisionSphereData Sphere && Vectors.Count >= 1)
						AddSphere(Vectors[0], Sphere.Radius);
					else if (Child.Data2 is CollisionCylinderData Cylinder && Vectors.Count >= 2)
					{
						// A cylinder is covered by spheres at both ends of its axis: with centre
						// (0,0,0), axis (0,1,0) and half length 3, they sit at y = 3 and y = -3.
						AddSphere(Vectors[0] + Vectors[1] * Cylinder.HalfLength, Cylinder.Radius);
						AddSphere(Vectors[0] - Vectors[1] * Cylinder.HalfLength, Cylinder.Radius);
					}
					else if (Child.Data2 is CollisionOBBData Box && Vectors.Count >= 4)
						for (int i = 0; i < 8; i++)
							Points.Add(Vectors[0]
								+ Vectors[1] * Box.HalfExtents.X * ((i & 1) == 0 ? -1 : 1)
								+ Vectors[2] * Box.HalfExtents.Y * ((i & 2) == 0 ? -1 : 1)
								+ Vectors[3] * Box.HalfExtents.Z * ((i & 4) == 0 ? -1 : 1));
				}
			}

			void AddSphere(Vector3 Centre, float Radius)
			{
				// Two opposite corners of the cube around the sphere are enough for a bounding
				// box.
				Points.Add(Centre - new Vector3(Radius));
				Points.Add(Centre + new Vector3(Radius));
			}

			/// <summary>The box holding every volume; an empty box when there are none.</summary>
			public BoundingBox GetBoundingBox()
			{
				return Points.Count > 0 ? BoundingBox.FromPoints(Points.ToArray()) : new BoundingBox();
			}
		}
	}
}
