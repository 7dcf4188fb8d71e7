CREATE TABLE "Bus" ("Id" INTEGER PRIMARY KEY AUTOINCREMENT, "Name" TEXT, "Percentage" INTEGER, "TimeSlots" TEXT, "Seats" INTEGER, "SourcePath" TEXT, "Description" TEXT, "Rent" TEXT);
CREATE TABLE "Member" ("Id" INTEGER PRIMARY KEY AUTOINCREMENT, "CNIC" TEXT, "Email" TEXT, "Password" TEXT, "Love" TEXT, "Name" TEXT);
CREATE TABLE "Reservation" ("Id" INTEGER PRIMARY KEY AUTOINCREMENT, "Date" DATETIME, "TimeSlot" TEXT, "BusId" INTEGER, "Total_Tickets" INTEGER, "Total_Bill" REAL, "Source" TEXT, "Destination" TEXT, "CNIC" TEXT);
CREATE TABLE "StandardFare" ("Id" INTEGER PRIMARY KEY AUTOINCREMENT, "Source" TEXT, "Destination" TEXT, "Price" REAL);
CREATE TABLE "Ticket" ("Id" INTEGER PRIMARY KEY AUTOINCREMENT, "BusId" INTEGER, "Date" DATETIME, "TimeSlot" TEXT, "ReservationId" INTEGER, "Source" TEXT, "Destination" TEXT);

INSERT INTO "StandardFare" ("Source", "Destination", "Price") VALUES
    ('Lahore', 'Islamabad', 1200), ('Lahore', 'Karachi', 3500), ('Multan', 'Lahore', 900);
INSERT INTO "Bus" ("Name", "Percentage", "TimeSlots", "Seats", "SourcePath", "Description", "Rent") VALUES
    ('Daewoo', 20, '08:00', 40, '../../img/123.jpg', 'Air-conditioned coach', '1500'),
    ('Daewoo', 20, '20:00', 40, '../../img/123.jpg', 'Air-conditioned night coach', '1500');
