/// <summary>
/// Plain public-field record of an object's initial position, direction, velocity and type.
/// </summary>
public class ObjInitData
{
    public string m_name;

    public float[] m_initPos;
    public float[] m_initDir;
    public float m_intiVel;

    public string m_type;
    public int m_vehicleType;
    public int m_aiPath;
    public float m_getaway;
}
