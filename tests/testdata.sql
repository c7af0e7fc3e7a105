-- Test data, loaded by stubs/start.sh after sql/: a few rows in each table that the procedures
-- name, and the tables that the tests and the example pass by name.

INSERT INTO AutoGenCode (FieldName, Prefix, LastNo) VALUES ('MemberCode', 'MEM', 100), ('InvoiceNo', 'INV', 7);
INSERT INTO Category (CategoryCode, CategoryName) VALUES ('C01', 'Books'), ('C02', 'Music');
INSERT INTO SubCategory (SubCategoryCode, SubCategoryName, CategoryCode) VALUES ('S01', 'Novels', 'C01'), ('S02', 'Jazz', 'C02');
INSERT INTO SlabSubCategory (SlabSubCategoryCode, SlabSubCategoryName) VALUES ('L01', 'Up to 100'), ('L02', 'Above 100');
INSERT INTO Users (UserID, UserName, Email) VALUES (1, 'Asha', 'asha@example.com'), (2, 'Ben', 'ben@example.com'), (3, 'Chen', 'chen@example.com');
INSERT INTO EventUsers (DayProgRecID, UserID) VALUES ('EV1', 1), ('EV1', 2), ('EV2', 3);

-- Country is the parent of City, so a country that still has cities cannot be deleted.
CREATE TABLE Country (
    CountryCode VARCHAR(20) PRIMARY KEY,
    CountryName VARCHAR(100) NOT NULL
);
INSERT INTO Country VALUES ('IN', 'India'), ('US', 'United States'), ('FR', 'France'), ('DE', 'Germany'), ('JP', 'Japan'),
    ('IT', 'Italy'), ('ES', 'Spain'), ('BR', 'Brazil');

CREATE TABLE City (
    CityCode VARCHAR(20) PRIMARY KEY,
    CityName VARCHAR(100) NOT NULL,
    CountryCode VARCHAR(20) NOT NULL REFERENCES Country (CountryCode)
);
INSERT INTO City VALUES ('BOM', 'Mumbai', 'IN'), ('DEL', 'Delhi', 'IN'), ('PNQ', 'Pune', 'IN'),
    ('NYC', 'New York', 'US'), ('SFO', 'San Francisco', 'US'), ('CHI', 'Chicago', 'US');

CREATE TABLE Zone (
    ZoneCode VARCHAR(20) PRIMARY KEY,
    ZoneName VARCHAR(100) NOT NULL,
    ZoneDescription VARCHAR(200) NOT NULL,
    Region VARCHAR(20) NOT NULL,
    CountryCode VARCHAR(20) NOT NULL
);
INSERT INTO Zone VALUES ('N', 'North', 'Delhi and the hills', 'Mainland', 'IN'), ('S', 'South', 'Chennai and the coast', 'Mainland', 'IN'),
    ('I', 'Islands', 'Andaman and Nicobar', 'Sea', 'IN'), ('E', 'East', 'New England', 'Mainland', 'US');

CREATE TABLE Role (
    RoleID INT PRIMARY KEY,
    RoleName VARCHAR(50) NOT NULL
);
INSERT INTO Role VALUES (1, 'Admin'), (2, 'Editor'), (3, 'Viewer');
