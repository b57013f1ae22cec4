using SyraLix.Logic.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraLix.Logic.Contracts
{
    /// <summary>
    /// This interface is responsible for persisting data in disk.
    /// </summary>
    public interface ILocalDataService
    {
        /// <summary>
        /// Initializes local storage.
        /// </summary>
        /// <returns></returns>
        Task Initialize();

        /// <summary>
        /// Adds the favorite.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <returns></returns>
        Task<FavoriteProduct> AddFavorite(FavoriteProduct product);

        /// <summary>
        /// Gets the favorites.
        /// </summary>
        /// <returns></returns>
        Task<List<FavoriteProduct>> GetFavorites();


        /// <summary>
        /// Removes the favorite.
        /// </summary>
        /// <param name="productId">The product.</param>
        /// <returns></returns>
        Task RemoveFavorite(string productId);

        /// <summary>
        /// Determines whether [is favorite] [the specified product].
        /// </summary>
        /// <param name="productId">The product.</param>
        /// <returns>
        ///   <c>true</c> if [is favorite] [the specified product]; otherwise, <c>false</c>.
        /// </returns>
        Task<FavoriteProduct> GetFavorite(string productId);
    }
}
