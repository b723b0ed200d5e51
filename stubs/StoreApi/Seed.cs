// Stands in for the store backend's database contents: the shape of Data/seed.json, read once at start.
using System.Text.Json;
using TelvoFen.Shared.DTO.Business;
using TelvoFen.Shared.DTO.S3;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.BankAccount;
using TelvoFen.Shared.Models.Business;
using TelvoFen.Shared.Models.BranchOffice;
using TelvoFen.Shared.Models.Gallery;
using TelvoFen.Shared.Models.Menu;
using TelvoFen.Shared.ViewModels;

namespace StoreApi;

public sealed class Seed
{
    public List<BusinessSettings> Businesses { get; set; } = [];
    public Dictionary<string, List<SeedBranchOffice>> BranchOffices { get; set; } = [];
    public Dictionary<string, string[]> OpeningHours { get; set; } = [];
    public List<TemplatesModel> Templates { get; set; } = [];
    public List<SeedMenu> Menus { get; set; } = [];
    public List<CategoriesModel> Categories { get; set; } = [];
    public List<SeedProduct> Products { get; set; } = [];
    public List<SeedStatus> OrderStatuses { get; set; } = [];
    public List<SeedRoute> Routes { get; set; } = [];
    public List<SeedCoupon> Coupons { get; set; } = [];
    public List<SeedGiftCode> GiftCodes { get; set; } = [];
    public List<CountryCallingCodeModel> DialingCodes { get; set; } = [];
    public List<BusinessGenderModel> Genders { get; set; } = [];
    public List<SeedPlace> Places { get; set; } = [];
    public Dictionary<string, Dictionary<string, string>> Properties { get; set; } = [];
    public Dictionary<string, List<GalleryFileModel>> Galleries { get; set; } = [];
    public TransferTypeSettings TransferSettings { get; set; }
    public Dictionary<string, string> TermsAndConditions { get; set; } = [];
    public List<CustomModalModel> CustomModals { get; set; } = [];
    public List<RegulationDTO> Regulations { get; set; } = [];
    public List<SeedBlogCategory> Blog { get; set; } = [];
    public SeedPoints Points { get; set; } = new();
    public SeedReferralProgram ReferralProgram { get; set; }
    public List<SeedUser> Users { get; set; } = [];

    public static Seed Load(string path) =>
        JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), new JsonSerializerOptions(JsonSerializerDefaults.Web) { PropertyNamingPolicy = null, ReadCommentHandling = JsonCommentHandling.Skip })
        ?? throw new InvalidOperationException("Empty seed file " + path);
}

public sealed class SeedBranchOffice : BranchOfficeModel
{
    public double RadiusKm { get; set; }
    /// <summary>Stock that differs from the product's general stock at this branch office.</summary>
    public Dictionary<string, int> Stock { get; set; } = [];
    /// <summary>Prices that differ from the product's general price at this branch office.</summary>
    public Dictionary<string, decimal> Prices { get; set; } = [];

    /// <summary>The branch office as the client knows it, without the stand-in's own fields.</summary>
    public BranchOfficeModel ToModel() => JsonSerializer.Deserialize<BranchOfficeModel>(JsonSerializer.Serialize<BranchOfficeModel>(this));
}

public sealed class SeedMenu
{
    public string Id { get; set; }
    public string Name { get; set; }
    public List<MenuModel> Items { get; set; } = [];
}

public sealed class SeedProduct
{
    public string ProductCode { get; set; }
    public string ProductName { get; set; }
    public string ProductDescription { get; set; }
    public string Brand { get; set; }
    public List<string> Categories { get; set; } = [];
    public decimal Price { get; set; }
    public int Stock { get; set; }
    public int CreatedDaysAgo { get; set; }
    public int ViewsCount { get; set; }
    public int ProductsSold { get; set; }
    public bool ShowInFeatured { get; set; }
    public bool CollectTax { get; set; }
    public string Tags { get; set; }
    public List<string> Images { get; set; } = [];
    public List<string> Related { get; set; } = [];
    public SeedDiscount Discount { get; set; }
}

public sealed class SeedDiscount
{
    /// <summary>PERCENT (Value is a fraction of the price) or DOLAR (Value is an amount).</summary>
    public string Type { get; set; }
    public decimal Value { get; set; }
    public int EndsInDays { get; set; }
    public bool ShowTimer { get; set; }
}

public sealed class SeedStatus
{
    public string Code { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public int Order { get; set; }
    /// <summary>OrderPicking, OrderDelivery or All.</summary>
    public string ServiceType { get; set; }
}

public sealed class SeedRoute : RouteModel
{
    public decimal Fare { get; set; }
    public decimal FreeShippingFrom { get; set; }
}

public sealed class SeedCoupon
{
    public string Code { get; set; }
    public string Type { get; set; }
    public decimal Value { get; set; }
    public decimal MinSubtotal { get; set; }
    public bool Active { get; set; }
}

public sealed record SeedGiftCode(string Code, decimal Amount);

public sealed record SeedPlace(string PlaceId, string Description, decimal Lat, decimal Lng);

public sealed record SeedPost(string Id, string Title, string Html);

public sealed record SeedBlogCategory(string Id, string Name, List<SeedPost> Posts);

public sealed class SeedPoints
{
    /// <summary>Points earned per currency unit paid.</summary>
    public decimal Purchases { get; set; }
    /// <summary>Currency value of one point when redeemed.</summary>
    public decimal ExchangeRate { get; set; }
    public bool Status { get; set; }
    public int SignUpPoints { get; set; }
    public int ReferralPoints { get; set; }
}

public sealed record SeedReferralProgram(string Name, string Description, int RewardPoints);

public sealed class SeedUser
{
    public string Email { get; set; }
    public string Password { get; set; }
    public string UserName { get; set; }
    public string LastName { get; set; }
    public string PhoneNumber { get; set; }
    public string PrefixPhoneCode { get; set; }
    public bool EmailConfirmed { get; set; }
    public string Gender { get; set; }
    public string DateOfBirth { get; set; }
    public List<UserAddressModel> Addresses { get; set; } = [];
    public string BranchOfficeId { get; set; }
}
