// Which SystemGUIMenu a button joins, and where in it.
[System.Serializable]
public class SystemGUIMenuSignup
{
	public SystemGUIMenu menu;
	public int drawOrder;
}
