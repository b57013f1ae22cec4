/*
 * Converts between the app's data models (categories, products, deliveries, ratings, addresses,
 * users, settings, favorites, notifications) and the view models that bind to screens, in both
 * directions. Most Set methods clear an existing bound collection and refill it in place, so
 * screens keep the same collection instance. The Get methods build new models to send onward,
 * often stamping fresh Guid ids. Catalog and search mapping read the shopping cart and catalog
 * collections to carry cart state and reuse existing product instances. Addresses move between a
 * '|'-joined MainAddress string and separate street fields, so GetAddress's join order must match
 * the split in SetAddresses and SetDeliveryDetail.
 */
namespace SyraLix.Logic.Helpers
{
    using System;
    using Models;
    using SyraLix.Logic.ViewModels;
    using SyraLix.Logic.Enumerations;
    using Contracts;
    using System.Linq;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;

    internal static class ViewModelHelper
    {
        /// <summary>
        /// Rebuilds the collection from subcategories, giving each one a nested parent view model
        /// marked IsParent. A null list returns early and leaves the collection as it was. An empty
        /// list still clears it. Each category's Parent is read directly, so it must be non-null.
        /// </summary>
        internal static void SetSubCategories(ObservableCollection<CategoryViewModel> collection, List<Category> subCategories)
        {
            if (subCategories != null)
            {
                collection.Clear();
                foreach (var category in subCategories)
                {
                    // A new parent view model is created for each subcategory, so two
                    // subcategories of the same parent get separate, equal-looking parent objects
                    // rather than one shared instance.
                    var categoryViewModel = new CategoryViewModel
                    {
                        Id = category.Id,
                        Image = category.ThumbnailUrl,
                        Name = category.Name,
                        Category = new CategoryViewModel
                                                        {
                                                            Id = category.Parent.Id,
                                                            Image = category.Parent.ThumbnailUrl,
                                                            Name = category.Parent.Name,
                                                            IsParent = true
                                                        },
                    };
                    collection.Add(categoryViewModel);
                }
            }
        }

        /// <summary>
        /// Turns rating view models into Rating models in collection order, for example the three
        /// rows that GetRatings builds. The input collection is only read.
        /// </summary>
        internal static List<Rating> SetRatings(ObservableCollection<RatingViewModel> ratings)
        {
            var ratingModels = new List<Rating>();

            foreach (var rating in ratings)
            {
                // Each call stamps a new Guid id, so converting the same ratings twice yields
                // models with different ids.
                ratingModels.Add(
                    new Rating
                    {
                        Id = Guid.NewGuid().ToString(),
                        Type = rating.Type,
                        DeliveryId = rating.DeliveryId,
                        Value = rating.Value
                        
                    });
            }
            return ratingModels;
        }
        /// <summary>
        /// Replaces the collection's contents with exactly three ratings for one delivery, always
        /// in the order Products, Time, Service, all sharing the given delivery id.
        /// </summary>
        internal static void GetRatings(ObservableCollection<RatingViewModel> ratings, string id, int productRating,
            int timeRating, int serviceRating)
        {
            // Clearing first keeps the collection at three entries however many times this is
            // called.
            ratings.Clear();
            ratings.Add(new RatingViewModel
            {
                Type = RatingType.Products,
                DeliveryId = id,
                Value = productRating
            });
            ratings.Add(new RatingViewModel
            {
                Type = RatingType.Time,
                DeliveryId = id,
                Value = timeRating
            });
            ratings.Add(new RatingViewModel
            {
                Type = RatingType.Service,
                DeliveryId = id,
                Value = serviceRating
            });
        }
        /// <summary>
        /// Rebuilds a list of categories, each with its own product list, and marks products
        /// already in the cart. A null list returns early and leaves the collection untouched.
        /// areParents is copied to every category built.
        /// </summary>
        internal static void SetCatalog(ObservableCollection<CategoryViewModel> collection, List<Category> categories, ObservableCollection<ProductViewModel> shoppingCart, bool areParents = false)
        {
            if (categories != null)
            {
                collection.Clear();
                foreach (var category in categories)
                {
                    var categoryViewModel = new CategoryViewModel
                    {
                        Id = category.Id,
                        Image = category.ThumbnailUrl,
                        Name = category.Name,
                        IsParent = areParents
                    };
                    // A category with null Products keeps whatever Products default the view model
                    // has, rather than an empty collection.
                    if (category.Products != null)
                    {
                        categoryViewModel.Products = new ObservableCollection<ProductViewModel>();
                        foreach (var product in category.Products)
                        {
                            // Linear lookup by Id in the cart for each product, so cost grows with
                            // products times cart size. The first match wins, and the cart must be
                            // non-null once any product is mapped.
                            var productInCart = shoppingCart.Where(p => p.Id == product.Id).FirstOrDefault();

                            // Price falls back to 0 when Value is null. Units joins quantity and
                            // measure with one space, e.g. Quantity 500 and UnitMeasure "g" give
                            // "500 g".
                            categoryViewModel.Products.Add(new ProductViewModel
                            {
                                Id = product.Id,
                                Image = product.ThumbnailUrl,
                                DetailImage = product.ImageUrl,
                                Name = product.Name,
                                Description = product.Description,
                                HasPromotion = product.Promotion != null,
                                PriceId = product.PriceId,
                                Price = product.Value ?? 0,
                                Units = product.Quantity + " " + product.UnitMeasure,
                                ProductInCart = productInCart,
                                IsAddedToCart = productInCart != null && productInCart.IsAddedToCart,
                                Promotion = product.Promotion == null ? null : new PromotionViewModel
                                                                                   {
                                                                                       Id = product.Promotion.Id,
                                                                                       Type = product.Promotion.Type,
                                                                                       Value = product.Promotion.Value,
                                                                                       DisplayValue = product.Promotion.Type == DiscountType.Percentage ? product.Promotion.Value.ToString() + "%" : product.Promotion.Value.ToString()
                                                                                   }
                            });
                        }
                    }
                    collection.Add(categoryViewModel);
                }
            }
        }

        /// <summary>
        /// Maps one product with no cart lookup, so ProductInCart, IsAddedToCart and Category are
        /// left at their defaults. Price, Units and promotion text are derived the same way as in
        /// SetCatalog.
        /// </summary>
        internal static ProductViewModel SetProduct(Product product)
        {
            return new ProductViewModel
            {
                Id = product.Id,
                Image = product.ThumbnailUrl,
                DetailImage = product.ImageUrl,
                Description = product.Description,
                PriceId = product.PriceId,
                Name = product.Name,
                HasPromotion = product.Promotion != null,
                Price = product.Value ?? 0,
                Units = product.Quantity + " " + product.UnitMeasure,
                Promotion = product.Promotion == null ? null : new PromotionViewModel
                                                                   {
                                                                       Id = product.Promotion.Id,
                                                                       Type = product.Promotion.Type,
                                                                       Value = product.Promotion.Value,
                                                                       DisplayValue = product.Promotion.Type == DiscountType.Percentage ? product.Promotion.Value.ToString() + "%" : product.Promotion.Value.ToString()
                                                                   }
            };
        }

        /// <summary>
        /// This flattens every category's products into one list. Each product points to a new
        /// CategoryViewModel of its category, and that category's Products is not filled. A
        /// category whose Products is null adds no products.
        /// </summary>
        internal static void SetCatalog(ObservableCollection<ProductViewModel> collection, List<Category> categories, ObservableCollection<ProductViewModel> shoppingCart, bool areParents = false)
        {
            // A null list returns early and leaves the collection untouched. An empty list clears
            // it.
            if (categories != null)
            {
                collection.Clear();
                foreach (var category in categories)
                {
                    // One view model per category is shared by reference as the Category of every
                    // product in that category.
                    var categoryViewModel = new CategoryViewModel
                    {
                        Id = category.Id,
                        Image = category.ThumbnailUrl,
                        Name = category.Name,
                        IsParent = areParents
                    };

                    foreach (var product in category.Products ?? new List<Product>())
                    {
                        // Same cart lookup as the category overload: first cart product with a
                        // matching Id, or null.
                        var productInCart = shoppingCart.Where(p => p.Id == product.Id).FirstOrDefault();

                        collection.Add(new ProductViewModel
                        {
                            Id = product.Id,
                            Category = categoryViewModel,
                            Image = product.ThumbnailUrl,
                            DetailImage = product.ImageUrl,
                            Name = product.Name,
                            Description = product.Description,
                            HasPromotion = product.Promotion != null,
                            PriceId = product.PriceId,
                            Price = product.Value ?? 0,
                            Units = product.Quantity + " " + product.UnitMeasure,
                            ProductInCart = productInCart,
                            IsAddedToCart = productInCart != null && productInCart.IsAddedToCart,
                            Promotion = product.Promotion == null ? null : new PromotionViewModel
                            {
                                Id = product.Promotion.Id,
                                Type = product.Promotion.Type,
                                Value = product.Promotion.Value,
                                DisplayValue = product.Promotion.Type == DiscountType.Percentage ? product.Promotion.Value.ToString() + "%" : product.Promotion.Value.ToString()
                            }
                        });
                    }
                }
            }
        }
        /// <summary>
        /// Reads four settings by key and builds an Authenticator from them. The two URL settings
        /// go through new Uri, which throws if a value is null or not a valid absolute URI. The id
        /// and scope are passed through as text.
        /// </summary>
        internal static Authenticator GetAuthenticator(ISettingsService settingsService)
        {
            return new Authenticator
            {
                AuthorizeUrl = new Uri(settingsService.GetSetting("FacebookAuthorizeUrl")),
                ClientId = settingsService.GetSetting("FacebookClientId"),
                Scope = settingsService.GetSetting("FacebookScope"),
                RedirectUrl = new Uri(settingsService.GetSetting("FacebookRedirectUrl"))
            };
        }

        /// <summary>
        /// Flattens search-result categories into one product list. A product already in the
        /// catalog is reused by reference, so any change to it on the results screen also shows in
        /// the catalog. A null list returns early and leaves the collection unchanged.
        /// </summary>
        internal static void SetSearchResult(ObservableCollection<ProductViewModel> collection, List<Category> categories, ObservableCollection<ProductViewModel> catalog)
        {
            if (categories != null)
            {
                collection.Clear();
                foreach (var category in categories)
                {
                    // A category with null Products contributes nothing. A product listed under
                    // two categories is added twice.
                    foreach (var item in category.Products ?? new List<Product>())
                    {
                        ProductViewModel resultProduct = null;
                        // Matching is by Id only, and the first catalog match is taken.
                        var catalogProduct = catalog.FirstOrDefault(p => p.Id == item.Id);

                        if(catalogProduct == null)
                        {
                            // Products not found in the catalog get a fresh view model without
                            // DetailImage, Category or cart linkage. Price and promotion text are
                            // derived as in SetProduct.
                            resultProduct = new ProductViewModel
                            {
                                Id = item.Id,
                                Image = item.ThumbnailUrl,
                                Name = item.Name,
                                Description = item.Description,
                                HasPromotion = item.Promotion != null,
                                PriceId = item.PriceId,
                                Price = item.Value ?? 0,
                                Units = item.Quantity + " " + item.UnitMeasure,
                                Promotion = item.Promotion == null ? null : new PromotionViewModel
                                {
                                    Id = item.Promotion.Id,
                                    Type = item.Promotion.Type,
                                    Value = item.Promotion.Value,
                                    DisplayValue = item.Promotion.Type == DiscountType.Percentage ? item.Promotion.Value.ToString() + "%" : item.Promotion.Value.ToString()
                                }
                            };
                        } else
                        {
                            resultProduct = catalogProduct;
                        }

                        collection.Add(resultProduct);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a Delivery model from the view model, creating one DeliveryProduct per product
        /// line and one DeliveryPromotion per promoted line. The delivery keeps the view model's
        /// Id, and both child lists point back to it through DeliveryId.
        /// </summary>
        internal static Delivery GetDelivery(DeliveryViewModel deliveryViewModel)
        {
            List<DeliveryProduct> deliveryProducts = new List<DeliveryProduct>();
            List<DeliveryPromotion> deliveryPromotions = new List<DeliveryPromotion>();
            foreach (var product in deliveryViewModel.Products)
            {
                // Each line gets a new Guid id. The line's PromotionId is null when the product
                // has no promotion.
                deliveryProducts.Add(
                    new DeliveryProduct
                    {
                        Id = Guid.NewGuid().ToString(),
                        DeliveryId = deliveryViewModel.Id,
                        Discounts = product.Discount,
                        PriceId = product.PriceId,
                        ProductId = product.Id,
                        PromotionId = product.Promotion?.Id,
                        Quantity = product.Quantity,
                        Subtotal = product.SubTotal
                    });
                // One DeliveryPromotion is added per promoted line. Two lines sharing a promotion
                // therefore produce two entries with the same PromotionId.
                if (product.Promotion != null)
                {
                    deliveryPromotions.Add(
                        new DeliveryPromotion
                        {
                            Id = Guid.NewGuid().ToString(),
                            DeliveryId = deliveryViewModel.Id,
                            PromotionId = product.Promotion.Id
                        });
                }
            }
            // Ratings and the view model's SubTotal are not carried over. Only these listed fields
            // and the two built lists go into the model.
            return new Delivery
            {
                ClientId = deliveryViewModel.ClientId,
                DeliveryCost = deliveryViewModel.DeliveryCost,
                DeliveryDateTime = deliveryViewModel.DeliveryDateTime,
                SentAt = deliveryViewModel.SentAt,
                SystemEffortPoints = deliveryViewModel.SystemEffortPoints,
                Coupon = deliveryViewModel.Coupon,
                Products = deliveryProducts,
                Promotions = deliveryPromotions,
                Status = deliveryViewModel.Status,
                Total = deliveryViewModel.Total,
                TotalDiscounts = deliveryViewModel.TotalDiscounts,
                Id = deliveryViewModel.Id,
                AddressId = deliveryViewModel.AddressId,
            };
        }

        /// <summary>
        /// Fills the given view model in place from a delivery and returns that same instance.
        /// Collections are replaced with new ones, and SubTotal and the three ratings are reset
        /// before being rebuilt. Employee, Address and Products on the delivery must be non-null,
        /// since they are read directly.
        /// </summary>
        internal static DeliveryViewModel SetDeliveryDetail(Delivery delivery, DeliveryViewModel deliveryViewModel)
        {
            deliveryViewModel.Id = delivery.Id;
            deliveryViewModel.ClientId = delivery.ClientId;
            deliveryViewModel.DeliveryCost = delivery.DeliveryCost;
            deliveryViewModel.DeliveryDateTime = delivery.DeliveryDateTime;
            deliveryViewModel.SentAt = delivery.SentAt;
            deliveryViewModel.TotalDiscounts = delivery.TotalDiscounts;
            deliveryViewModel.Employee = new EmployeeViewModel
                                             {
                                                 Name = delivery.Employee.Name,
                                                 Picture = delivery.Employee.Picture
                                             };
            deliveryViewModel.Total = delivery.Total;
            deliveryViewModel.ReadOnlyProducts = new ObservableCollection<SimpleProductViewModel>();
            deliveryViewModel.Products = new ObservableCollection<ProductViewModel>();
            deliveryViewModel.Ratings = new ObservableCollection<RatingViewModel>();
            deliveryViewModel.Status = delivery.Status;
            // SubTotal starts at zero and the loop below adds each line's Subtotal to it, e.g.
            // lines of 12.5 and 7.5 give 20.
            deliveryViewModel.SubTotal = 0;
            deliveryViewModel.ProductRating = 0;
            deliveryViewModel.TimeRating = 0;
            deliveryViewModel.ServiceRating = 0;
            deliveryViewModel.DeliverySecondaryId = delivery.DeliverySecondaryId;

            // The stored MainAddress must hold at least four '|'-separated parts in the order
            // GetAddress writes them. Fewer parts make the indexing below throw.
            var addressData = delivery.Address.MainAddress.Split('|');

            // Coupon is only overwritten when the delivery has one, so a coupon already on the
            // view model survives a delivery without one.
            if(delivery.Coupon != null)
            {
                deliveryViewModel.Coupon = delivery.Coupon;
            }
            deliveryViewModel.Address = new AddressViewModel
                                            {
                                                Id = delivery.Address.Id,
                                                ClientId = delivery.Address.ClientId,
                                                ZoneId = delivery.Address.ZoneId,
                                                Latitude = delivery.Address.Latitude,
                                                Longitude = delivery.Address.Longitude,
                                                ContactName = delivery.Address.ContactName,
                                                LandMark = delivery.Address.LandMark,
                                                StreetType = new TypeViewModel
                                                                 {
                                                                     Display = addressData[0]
                                                                 },
                                                StreetNumber = addressData[1],
                                                CrossedStreetNumber = addressData[2],
                                                DistanceFromCorner = addressData[3],
                                                Notes = delivery.Address.Notes,
                                                PhoneNumber = delivery.Address.PhoneNumber,
                                                Type = delivery.Address.Type,
                                            };

            // Rebuilds a readable address from the parts, e.g. "A|12|34|56" becomes "A 12 #34 -
            // 56".
            deliveryViewModel.Address.MainAddress = string.Format("{0} {1} #{2} - {3}",
                                                        deliveryViewModel.Address.StreetType.Display,
                                                        deliveryViewModel.Address.StreetNumber,
                                                        deliveryViewModel.Address.CrossedStreetNumber,
                                                        deliveryViewModel.Address.DistanceFromCorner);
            foreach (var product in delivery.Products)
            {
                // HasPromotion comes from the catalog product's Promotion, while Promotion comes
                // from the delivery line's own Promotion, so the two can differ.
                deliveryViewModel.ReadOnlyProducts.Add(
                    new SimpleProductViewModel
                        {
                            Image = product.Product.ThumbnailUrl,
                            Name = product.Product.Name,
                            Description = product.Product.Description,
                            HasPromotion = product.Product.Promotion != null,
                            PriceId = product.Product.PriceId,
                            Discounts = product.Discounts,
                            Subtotal = product.Subtotal,
                            Units = product.Product.Quantity + " " + product.Product.UnitMeasure,
                            Quantity = product.Quantity,
                            Promotion = product.Promotion == null ? null : new PromotionViewModel
                            {
                                Id = product.Promotion.Id,
                                Type = product.Promotion.Type,
                                Value = product.Promotion.Value,
                                DisplayValue = product.Promotion.Type == DiscountType.Percentage ? product.Promotion.Value.ToString() + "%" : product.Promotion.Value.ToString()
                            }
                        });
                deliveryViewModel.SubTotal = deliveryViewModel.SubTotal + product.Subtotal;
            }
            // Ratings are optional. Without them the three rating fields stay at the zero set
            // above.
            if (delivery.Ratings != null)
            {
                foreach (var rating in delivery.Ratings)
                {
                    deliveryViewModel.Ratings.Add(
                        new RatingViewModel
                        {
                            Type = rating.Type,
                            Value = rating.Value,
                            DeliveryId = rating.DeliveryId
                        });
                    // Products and Service map to their own fields and any other type lands in
                    // TimeRating. With repeated ratings of one type, the last one in the list
                    // wins.
                    if (rating.Type == RatingType.Products)
                    {
                        deliveryViewModel.ProductRating = rating.Value;
                    }
                    else if (rating.Type == RatingType.Service)
                    {
                        deliveryViewModel.ServiceRating = rating.Value;
                    }
                    else
                    {
                        deliveryViewModel.TimeRating = rating.Value;
                    }
                }
            }
            return deliveryViewModel;
        }

        /// <summary>
        /// Rebuilds the delivery list with a 1-based Index in list order, so the third delivery
        /// gets Index 3. Only the collection is null-checked, so deliveries must be non-null, and
        /// each delivery's Employee must be non-null.
        /// </summary>
        internal static void SetDeliveries(ObservableCollection<DeliveryViewModel> collection, List<Delivery> deliveries)
        {
            int index = 1;
            if (collection != null)
            {
                collection.Clear();
                foreach (var delivery in deliveries)
                {
                    var deliveryViewModel = new DeliveryViewModel
                                                {
                                                    Id = delivery.Id,
                                                    DeliverySecondaryId = delivery.DeliverySecondaryId,
                                                    ClientId = delivery.ClientId,
                                                    DeliveryCost = delivery.DeliveryCost,
                                                    DeliveryDateTime = delivery.DeliveryDateTime,
                                                    Total = delivery.Total,
                                                    TotalDiscounts = delivery.TotalDiscounts,
                                                    Employee = new EmployeeViewModel
                                                                   {
                                                                       Id = delivery.Employee.Id,
                                                                       Name = delivery.Employee.Name,
                                                                       Picture = delivery.Employee.Picture
                                                                   },
                                                    Status = delivery.Status,
                                                    Address = delivery.Address == null ? new AddressViewModel() : new AddressViewModel
                                                                                {
                                                                                    Id = delivery.Address.Id,
                                                                                    ClientId = delivery.Address.ClientId,
                                                                                    ZoneId = delivery.Address.ZoneId,
                                                                                    ContactName = delivery.Address.ContactName,
                                                                                    MainAddress = delivery.Address.MainAddress,
                                                                                    LandMark = delivery.Address.LandMark,
                                                                                    Latitude = delivery.Address.Latitude,
                                                                                    Longitude = delivery.Address.Longitude,
                                                                                    Notes = delivery.Address.Notes,
                                                                                    PhoneNumber = delivery.Address.PhoneNumber,
                                                                                    Type = delivery.Address.Type
                                                                                },
                                                    Index = index,
                                                };
                    collection.Add(deliveryViewModel);
                    index++;
                }
            }
        }

        /// <summary>
        /// Builds a favorite from a product view model. The product's Id becomes ProductId, and the
        /// favorite's own Id and ZoneId are left unset.
        /// </summary>
        internal static FavoriteProduct GetFavoriteProduct(ProductViewModel productViewModel)
        {
            return new FavoriteProduct
            {
                Description = productViewModel.Description,
                Image = productViewModel.Image,
                Name = productViewModel.Name,
                Units = productViewModel.Units,
                ProductId = productViewModel.Id
            };
        }

        /// <summary>
        /// Copies a product's display fields into a new view model. Promotion is copied as a new
        /// object, with DisplayValue taken over as is rather than recomputed. Category, Quantity,
        /// ProductInCart, IsAddedToCart and IsFavorite are not copied.
        /// </summary>
        internal static ProductViewModel Clone(ProductViewModel product)
        {
            return new ProductViewModel
            {
                Id = product.Id,
                Image = product.Image,
                Name = product.Name,
                DetailImage = product.DetailImage,
                Description = product.Description,
                HasPromotion = product.Promotion != null,
                Price = product.Price,
                PriceId = product.PriceId,
                Units = product.Units,
                Promotion = product.Promotion == null ? null : new PromotionViewModel
                                                                   {
                                                                       Id = product.Promotion.Id,
                                                                       Type = product.Promotion.Type,
                                                                       Value = product.Promotion.Value,
                                                                       DisplayValue = product.Promotion.DisplayValue
                                                                   }
            };
        }

        /// <summary>
        /// Marks every catalog product with the given id as added to the cart, checking each
        /// category and taking the first match in each. It never clears the flag, and categories
        /// without products are skipped.
        /// </summary>
        internal static void ChangeStateProduct(ObservableCollection<CategoryViewModel> categoriesCatalog, string id)
        {
            foreach (var category in categoriesCatalog)
            {
                if (category.Products == null)
                {
                    continue;
                }
                // Equals is called on each product's Id, so product Ids must be non-null.
                var product = category.Products.Where(p => p.Id.Equals(id)).FirstOrDefault();
                if (product != null)
                {
                    product.IsAddedToCart = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the notification list newest first by StartingDate. A null list leaves the
        /// collection as it was.
        /// </summary>
        internal static void SetNotifications(ObservableCollection<NotificationViewModel> collection, List<Notification> notifications)
        {
            if (notifications != null)
            {
                collection.Clear();
                // Only the local reference is replaced, so the caller's list keeps its order.
                // OrderByDescending is stable, so notifications with the same date keep their
                // input order.
                notifications = notifications.OrderByDescending(n => n.StartingDate).ToList();
                foreach (var notification in notifications)
                {
                    var notificationViewModel = new NotificationViewModel
                                                    {
                                                        Content = notification.Content,
                                                        StartingDate = notification.StartingDate
                                                    };
                    collection.Add(notificationViewModel);
                }
            }
        }

        /// <summary>
        /// Builds a new Address with a new Guid id on every call, so saving the same view model
        /// twice gives two ids.
        /// </summary>
        internal static Address GetAddress(AddressViewModel addressViewModel)
        {
            return new Address
            {
                Id = Guid.NewGuid().ToString(),
                MainAddress = addressViewModel.StreetType.Display + "|" + addressViewModel.StreetNumber + "|" + addressViewModel.CrossedStreetNumber + "|" + addressViewModel.DistanceFromCorner,
                LandMark = addressViewModel.LandMark,
                Notes = addressViewModel.Notes,
                Type = addressViewModel.Type,
                PhoneNumber = addressViewModel.PhoneNumber,
                ContactName = addressViewModel.ContactName,
                ClientId = addressViewModel.ClientId,
                ZoneId = addressViewModel.ZoneId,
                Latitude = addressViewModel.Latitude,
                Longitude = addressViewModel.Longitude
            };
        }

        /// <summary>
        /// Maps the user view model to a Client for sending onward. Password is copied as entered.
        /// </summary>
        internal static Client GetUser(UserViewModel userViewModel, ICrossService crossService)
        {
            return new Client
            {
                Id = userViewModel.Id,
                Name = userViewModel.Name,
                Password = userViewModel.Password,
                Email = userViewModel.Email,
                BirthDate = crossService.IsiOS ? new DateTime(1900, 1, 1) : userViewModel.BirthDate,
                PhoneNumber = userViewModel.PhoneNumber,
                OpenId = userViewModel.OpenId,
                Gender = userViewModel.Gender == null ? Gender.Male : (Gender)userViewModel.Gender.Value
            };
        }

        /// <summary>
        /// Copies seven Client fields into the existing view model so bindings keep the same
        /// instance. Gender is not copied back, so it does not round-trip with GetUser.
        /// </summary>
        internal static void SetUser(UserViewModel userViewModel, Client client)
        {
            userViewModel.Id = client.Id;
            userViewModel.Name = client.Name;
            userViewModel.Password = client.Password;
            userViewModel.BirthDate = client.BirthDate;
            userViewModel.PhoneNumber = client.PhoneNumber;
            userViewModel.Email = client.Email;
            userViewModel.OpenId = client.OpenId;
        }

        /// <summary>
        /// Rebuilds the address list, splitting each MainAddress into street parts and storing a
        /// readable MainAddress. Only the collection is null-checked, so addresses must be
        /// non-null.
        /// </summary>
        internal static void SetAddresses(ObservableCollection<AddressViewModel> collection, List<Address> addresses)
        {
            if (collection != null)
            {
                collection.Clear();
                foreach (var address in addresses)
                {
                    // Every stored MainAddress needs at least four '|'-separated parts, as
                    // GetAddress writes them.
                    var mainAddress = address.MainAddress.Split('|');

                    var addressViewModel = new AddressViewModel
                                               {
                                                   Id = address.Id,
                                                   StreetType = new TypeViewModel
                                                                    {
                                                                        Display = mainAddress[0]
                                                                    },
                                                   StreetNumber = mainAddress[1],
                                                   CrossedStreetNumber = mainAddress[2],
                                                   DistanceFromCorner = mainAddress[3],
                                                   LandMark = address.LandMark,
                                                   ClientId = address.ClientId,
                                                   ZoneId = address.ZoneId,
                                                   Latitude = address.Latitude,
                                                   Longitude = address.Longitude,
                                                   Notes = address.Notes,
                                                   PhoneNumber = address.PhoneNumber,
                                                   Type = address.Type,
                                                   ContactName = address.ContactName
                                               };
                    // Replaces the raw stored string with the display form, e.g. "A|12|34|56"
                    // becomes "A 12 #34 - 56".
                    addressViewModel.MainAddress = string.Format("{0} {1} #{2} - {3}",
                                                        addressViewModel.StreetType.Display,
                                                        addressViewModel.StreetNumber,
                                                        addressViewModel.CrossedStreetNumber,
                                                        addressViewModel.DistanceFromCorner);
                    collection.Add(addressViewModel);
                }
            }
        }

        /// <summary>
        /// Resets the same seven fields SetUser writes, using empty strings and DateTime.MinValue
        /// rather than nulls. Gender is left as it was.
        /// </summary>
        internal static void CleanUser(UserViewModel userViewModel)
        {
            userViewModel.Id = string.Empty;
            userViewModel.Name = string.Empty;
            userViewModel.Password = string.Empty;
            userViewModel.BirthDate = DateTime.MinValue;
            userViewModel.PhoneNumber = string.Empty;
            userViewModel.Email = string.Empty;
            userViewModel.OpenId = string.Empty;
        }

        /// <summary>
        /// Copies the saved user's seven fields onto the in-memory instance in place, so anything
        /// bound to that instance sees the saved values.
        /// </summary>
        internal static void Clone(UserViewModel inMemoryUser, UserViewModel userSaved)
        {
            inMemoryUser.Id = userSaved.Id;
            inMemoryUser.Name = userSaved.Name;
            inMemoryUser.Password = userSaved.Password;
            inMemoryUser.BirthDate = userSaved.BirthDate;
            inMemoryUser.PhoneNumber = userSaved.PhoneNumber;
            inMemoryUser.Email = userSaved.Email;
            inMemoryUser.OpenId = userSaved.OpenId;
        }

        /// <summary>
        /// Clears the settings object and fills it from the list, keyed by setting Key. Only the
        /// target is null-checked, so settings must be non-null. Entries are written through the
        /// indexer in list order.
        /// </summary>
        internal static void SetSettings(SettingsViewModel dictionary, List<Setting> settings)
        {
            if (dictionary != null)
            {
                dictionary.Clear();
                foreach (var setting in settings)
                {
                    dictionary[setting.Key] = setting.Value;
                }
            }
        }

        /// <summary>
        /// Takes the source list first and the target collection second, the reverse of most Set
        /// methods here. It rebuilds the favorites list field by field, including ZoneId, and a
        /// null collection skips the work.
        /// </summary>
        internal static void SetFavoriteProducts(List<FavoriteProduct> favoriteProducts, ObservableCollection<FavoriteProductViewModel> collection)
        {
            if (collection != null)
            {
                collection.Clear();
                foreach (var favoriteProduct in favoriteProducts)
                {
                    var favoriteProductViewModel = new FavoriteProductViewModel
                                                       {
                                                           Id = favoriteProduct.Id,
                                                           Name = favoriteProduct.Name,
                                                           Image = favoriteProduct.Image,
                                                           Description = favoriteProduct.Description,
                                                           ProductId = favoriteProduct.ProductId,
                                                           Units = favoriteProduct.Units,
                                                           ZoneId = favoriteProduct.ZoneId
                                                       };
                    collection.Add(favoriteProductViewModel);
                }
            }
        }

        /// <summary>
        /// Appends copies of the saved cart's products to the in-memory cart without clearing it
        /// first, so calling it twice duplicates the items. Category is shared by reference, not
        /// copied.
        /// </summary>
        internal static void ShoppingCart(ShoppingCartViewModel inMemoryShoppingCart, ShoppingCartViewModel savedShoppingCart)
        {
            foreach (var product in savedShoppingCart.Products)
            {
                inMemoryShoppingCart.Products.Add(new ProductViewModel
                {
                    Id = product.Id,
                    Category = product.Category,
                    Description = product.Description,
                    HasPromotion = product.Promotion != null,
                    Image = product.Image,
                    IsAddedToCart = product.IsAddedToCart,
                    IsFavorite = product.IsFavorite,
                    Name = product.Name,
                    Price = product.Price,
                    Quantity = product.Quantity,
                    Units = product.Units,
                    Promotion = product.Promotion == null ? null : new PromotionViewModel
                    {
                        Type = product.Promotion.Type,
                        Value = product.Promotion.Value,
                        DisplayValue = product.Promotion.DisplayValue
                    }
                });
            }
        }

        /// <summary>
        /// Copies eight address fields onto the current address in place. The street parts,
        /// StreetType, LandMark, Latitude and Longitude keep their previous values.
        /// </summary>
        internal static void CurrentAddress(AddressViewModel currentAddress, AddressViewModel addressSaved)
        {
            currentAddress.ClientId = addressSaved.ClientId;
            currentAddress.ContactName = addressSaved.ContactName;
            currentAddress.Id = addressSaved.Id;
            currentAddress.MainAddress = addressSaved.MainAddress;
            currentAddress.Notes = addressSaved.Notes;
            currentAddress.PhoneNumber = addressSaved.PhoneNumber;
            currentAddress.Type = addressSaved.Type;
            currentAddress.ZoneId = addressSaved.ZoneId;
        }
    }
}
