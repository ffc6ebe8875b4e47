-- Small invented Northwind-shaped data. The OleDb stand-in creates the database Nwind.mdb from
-- this file when that file is missing.
CREATE TABLE Suppliers (SupplierID INTEGER PRIMARY KEY AUTOINCREMENT, CompanyName TEXT NOT NULL, ContactName TEXT, City TEXT, Country TEXT, Phone TEXT);
CREATE TABLE Products (ProductID INTEGER PRIMARY KEY AUTOINCREMENT, ProductName TEXT NOT NULL, SupplierID INTEGER REFERENCES Suppliers (SupplierID), UnitPrice REAL);
CREATE TABLE Customers (CustomerID TEXT PRIMARY KEY, CompanyName TEXT NOT NULL, ContactName TEXT, City TEXT, Country TEXT);
CREATE TABLE Orders (OrderID INTEGER PRIMARY KEY AUTOINCREMENT, CustomerID TEXT REFERENCES Customers (CustomerID), OrderDate TEXT);
CREATE TABLE [Order Details] (OrderID INTEGER NOT NULL REFERENCES Orders (OrderID), ProductID INTEGER NOT NULL REFERENCES Products (ProductID),
  UnitPrice REAL NOT NULL, Quantity INTEGER NOT NULL, Discount REAL NOT NULL DEFAULT 0, PRIMARY KEY (OrderID, ProductID));

INSERT INTO Suppliers (CompanyName, ContactName, City, Country, Phone) VALUES
  ('Alpine Foods', 'Anna Berg', 'Berlin', 'Germany', '030-5550101'),
  ('Baltic Fish', 'Bo Lind', 'Stockholm', 'Sweden', '08-5550102'),
  ('Corner Mill', 'Carl Moss', 'Lyon', 'France', '04-5550103'),
  ('Delta Spices', 'Dina Roy', 'Madrid', 'Spain', '91-5550104');

-- Alpine Foods: two products with order lines; Baltic Fish: two; Corner Mill: one product without
-- order lines; Delta Spices: no products.
INSERT INTO Products (ProductName, SupplierID, UnitPrice) VALUES
  ('Apple Cider', 1, 10.00), ('Rye Bread', 1, 6.00), ('Herring', 2, 5.00), ('Salmon', 2, 12.50), ('Flour', 3, 2.00);

-- Casa Verde has no orders.
INSERT INTO Customers VALUES
  ('ALFM', 'Alfa Market', 'Maria Alt', 'Berlin', 'Germany'),
  ('BONA', 'Bon Appetit', 'Luc Bon', 'Paris', 'France'),
  ('CASA', 'Casa Verde', 'Ana Cruz', 'Madrid', 'Spain'),
  ('DUNE', 'Dune Traders', 'Tom Dune', 'Berlin', 'Germany'),
  ('EAST', 'East Deli', 'Kim Lee', 'Boston', 'USA');

INSERT INTO Orders (CustomerID, OrderDate) VALUES
  ('ALFM', '2026-01-05'), ('ALFM', '2026-02-10'), ('BONA', '2026-02-11'), ('DUNE', '2026-03-01'), ('EAST', '2026-03-15');

-- Apple Cider and Rye Bread both sell 30.00; the last line rounds from 9.4905 to 9.49.
INSERT INTO [Order Details] VALUES
  (1, 1, 10.00, 2, 0), (1, 3, 5.00, 4, 0), (2, 2, 6.00, 5, 0), (3, 1, 10.00, 1, 0), (4, 4, 12.50, 2, 0), (5, 3, 3.33, 3, 0.05);
