/*
 * The API's wrapper around a value it answers (the currency exchange rate); no caller reads its
 * members yet.
 */
namespace TelvoFen.Shared.DTO;

public class ResponseDto<T>
{
}
