namespace calderoDistributed
{
	/// <summary>
	/// 子站服务使用的基类名称：即主站的 ServerBase（读写 Config.dll、读取服务注册键），同一个类。
	/// </summary>
	public class ClientBase : ServerBase
	{
	}
}
