using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The suit changes not yet uploaded.
/// </summary>
[ProtoContract]
public class SuitStatus
{
	[ProtoMember(1)] public List<SuitStatusUnit> m_SuitStatusUnitSet;

	public void Initialize()
	{
		m_SuitStatusUnitSet = new List<SuitStatusUnit>();
	}
}
