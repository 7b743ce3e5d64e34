/// <summary>
/// Holds only the Type enum naming the graphic an emitter's particles use.
/// </summary>
public static class KJParticleGraphic
{
	public enum Type { Cloud, Spark }
}
