// The glowing kind of bar; SetProgress is all its callers use.
public class KJBarGlow : KJBar
{
}
