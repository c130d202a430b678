/*
 * Contract requiring only a readable and writable path string.
 */
namespace ZALVALIX{
	public interface ISerializable{
		string path {get;set;}	
	}
}
