//枚举加参数对象的接口
public interface IEnumObject
{
	//得到名字
    string Name { get; }
	//得到对于的参数
    IParam Param { get; }
}
