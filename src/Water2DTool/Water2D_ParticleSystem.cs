/*
 * Particle system per object, which is the default, or per vertex.
 */
namespace Water2DTool
{
	public enum Water2D_ParticleSystem { PerObject, PerVertex }
}
