-- The tables that the fixed-name procedures read.

CREATE TABLE AutoGenCode (
    FieldName VARCHAR(50) PRIMARY KEY,
    Prefix VARCHAR(20) NOT NULL,
    LastNo INT NOT NULL
);

CREATE TABLE Category (
    CategoryCode VARCHAR(20) PRIMARY KEY,
    CategoryName VARCHAR(100) NOT NULL
);

CREATE TABLE SubCategory (
    SubCategoryCode VARCHAR(20) PRIMARY KEY,
    SubCategoryName VARCHAR(100) NOT NULL,
    CategoryCode VARCHAR(20) NOT NULL REFERENCES Category (CategoryCode)
);

CREATE TABLE SlabSubCategory (
    SlabSubCategoryCode VARCHAR(20) PRIMARY KEY,
    SlabSubCategoryName VARCHAR(100) NOT NULL
);

CREATE TABLE Users (
    UserID INT PRIMARY KEY,
    UserName VARCHAR(100) NOT NULL,
    Email VARCHAR(200) NOT NULL
);

CREATE TABLE EventUsers (
    DayProgRecID VARCHAR(10) NOT NULL,
    UserID INT NOT NULL REFERENCES Users (UserID),
    PRIMARY KEY (DayProgRecID, UserID)
);
