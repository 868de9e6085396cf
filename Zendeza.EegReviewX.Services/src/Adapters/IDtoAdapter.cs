/*
 * Declares a two-way conversion between a type and its DTO type, for single items and for lists.
 */
using System.Collections.Generic;

namespace Zendeza.EegReviewX.Services.Adapters
{
    internal interface IDtoAdapter<T, U>
    {
        U ToDto(T t);
        T FromDto(U u);
        List<U> ToDtoList(List<T> t);
        List<T> FromDtoList(List<U> u);
    }
}
